/*
 * Builds the text and width of a menu entry from a choice message, with an optional trial message
 * added after it.
 */
namespace AgainstTheDead
{
    using System;

    internal class clsMenuItem
    {
        public clsMessage oChoice = new clsMessage(100, "");
        public clsMessage oTrial = null;
        public bool blnRemoveIfNoTrial = false;

        public clsMenuItem(clsMessage Choice, clsMessage Trial)
        {
            this.oChoice = Choice;
            this.oTrial = Trial;
        }

        public clsMenuItem(clsMessage Choice)
        {
            this.oChoice = Choice;
            this.oTrial = null;
        }

        /// <summary>
        /// Joins the choice and trial texts with a space and trims the result. Any exception, such
        /// as one from a null oChoice, is swallowed, and the text built so far is returned, which
        /// may be empty.
        /// </summary>
        public string Description()
        {
            string str = "";
            try
            {
                str = this.oChoice.strMessage;
                if (this.oTrial != null)
                {
                    str = (str + " " + this.oTrial.strMessage).Trim();
                }
            }
            catch
            {
            }
            return str;
        }

        /// <summary>
        /// Adds the two widths, and stays 100 if reading oChoice throws.
        /// </summary>
        public int Width()
        {
            int width = 100;
            try
            {
                width = this.oChoice.lngWidth;
                if (this.oTrial != null)
                {
                    width += this.oTrial.lngWidth;
                }
            }
            catch
            {
            }
            return width;
        }
    }
}
