using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AgainstTheDead
{
    /// <summary>
    /// Speech bubble shown as a theatre event; the generic ITheatreEvent slots (strText01,
    /// lngValue01..03) map onto this bubble's own fields.
    /// </summary>
    class clsMessageBubble : ITheatreEvent
    {
        public clsMessage oMessage = new clsMessage(100, ""); // use this to display the contents of the bubble;

        public int lngPositionX = 0; // this is the centre of the bubble, and also the centre of the sprite used to display it
        public int lngPositionY = 0; // this is the bottom of the bubble, node to a sprite to display it
        private int lngLocalStart = 0;
        private int lngLocalDuration = 100;

        public int lngPopAnimation = 0; // this is the number frames the bubble should take to 'pop' out of existence after its duration is over
        public int lngHeight = 60;
        public int lngTextMargin = 15;
        public int lngTextLength = 0;
        private int lngMaxTextLength = 0;
        public int lngBubbleIndex = 0;

        public Vector3 vecTheatrePos = new Vector3(0, 0, 0);

        public string strSpeakerName = "";
        public bool blnIsTyping = false;
        #region ITheatreEvents
        public clsAgainstTheDeadGame.cstTheatreEventType lngType
        {
            get
            {
                return clsAgainstTheDeadGame.cstTheatreEventType.cstMessageBubble;
            }
            set
            {
                // do nothing
            }
        }

        public string strText01
        {
            get
            {
                return oMessage.strMessage;
            }
            set
            {
                oMessage.strMessage = value;
            }
        }

        public int lngStart
        {
            get
            {
                return lngLocalStart;
            }
            set
            {
                lngLocalStart = value;
            }
        }

        public int lngDuration
        {
            get
            {
                return lngLocalDuration;
            }
            set
            {
                lngLocalDuration = value;
            }
        }

        public int lngValue01
        {
            get
            {
                return lngPopAnimation;
            }
            set
            {
                lngPopAnimation = value;
            }
        }

        /// <summary>
        /// Clamped to lngMaxTextLength, so a caller may keep incrementing this every frame without
        /// the typed text running past the message.
        /// </summary>
        public int lngValue02 // this is an INPUT PARAMETER: it is used to set the state of the message bubble;
        {
            get
            {
                return lngTextLength;
            }
            set
            {
                lngTextLength = value;

                if (lngMaxTextLength < lngTextLength) // ensure that no more text is displayed than the desired message...
                {
                    lngTextLength = lngMaxTextLength;
                }

            }
        }

        public int lngValue03
        {
            get
            {
                return lngBubbleIndex; // used to index a collection of message bubbles so that they can be sorted via list and/or sprite batching methods
            }
            set
            {
                lngBubbleIndex = value;
            }
        }

        #endregion

        public clsMessageBubble(clsMessage Message, int PositionX, int PositionY, int Start, int Duration, int BubbleIndex, string SpeakerName)
        {
            // Read before the assignments below; with a null Message this line already throws, so
            // the later null check never guards anything here.
            int lngLocalHeight = Message.lngRowCount;

            oMessage = Message ;
            // Stored as the left edge, not the centre: a 200-wide message centred at 500 gives
            // 400.
            lngPositionX = PositionX - oMessage.lngWidth / 2;
            lngPositionY = PositionY;
            lngStart = Start;
            lngDuration = Duration;
            lngTextMargin = 15; // use this to 'bump' the texts' left and right extremities if it is not as long or as large as we want
            lngBubbleIndex = BubbleIndex;

            strSpeakerName = SpeakerName;

            // LEAVE THIS LAST

            if (oMessage != null)
            {
                // Two frames per character plus one spare character: a 10-character message gives
                // (10 + 1) * 2 = 22 frames of typing.
                lngMaxTextLength = (oMessage.strMessage.Length + 1) * 2;     // this is the number of frames used to refresh the text to make it appear that the character is speaking;
            }

            // At least one row of text is always reserved, and a named speaker takes one more row.
            if (lngLocalHeight < 1) lngLocalHeight = 1;
            if (!(string.IsNullOrEmpty(strSpeakerName))) lngLocalHeight++;

            // 26 pixels per row plus fixed padding; two rows with a speaker name give 3 * 26 + 28
            // = 106.
            lngHeight = lngLocalHeight * clsAgainstTheDeadGame.cstBubbleTxtRowHeight + 24 + 4;

        }

        /// <summary>
        /// Widens the bubble by 7 on each side: the margin grows by 7, the width by 14 and the left
        /// edge moves 7 left so the centre stays put.
        /// </summary>
        private void BumpText()
        {
            lngTextMargin += 7;
            oMessage.lngWidth = oMessage.lngWidth + 14;
            lngPositionX -= 7;
        }

        /// <summary>
        /// Text typed so far; also resets blnIsTyping on every read, so the flag is only current
        /// right after this getter runs.
        /// </summary>
        public string strMessage
        {
            get
            {
                string strPartialMessage = "";
                int lngCharsToDisplay = 0;
                blnIsTyping = false;

                if (oMessage != null)
                {
                    strPartialMessage = oMessage.strMessage;
                    // Two frames per character, so lngTextLength 7 shows 3 characters.
                    lngCharsToDisplay = lngTextLength / 2;

                    if (lngCharsToDisplay < strPartialMessage.Length)
                    {
                        strPartialMessage = strPartialMessage.Substring(0, lngCharsToDisplay);

                        // The remainder 0 or 1 picks which cursor mark trails the partial text,
                        // making the cursor alternate every frame.
                        switch (lngTextLength - (lngCharsToDisplay * 2))
                        {
                            case 0:
                                strPartialMessage += ".";
                                break;
                            case 1:
                                strPartialMessage += "*";
                                break;
                        }

                        // Only set while characters are still hidden; once the full message shows
                        // the flag stays false.
                        blnIsTyping = true;
                    }

                }

                return strPartialMessage;

            }

        }

    }
}
