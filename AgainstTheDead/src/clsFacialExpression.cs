/*
 * A theatre event describing a facial expression, carried through ITheatreEvent's generic slots.
 * The type is fixed, start and duration are stored, lngValue01 encodes the expression as a number
 * and lngValue02 carries the target; setters on the fixed slots discard their value.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using AgainstTheDead;

namespace AgainstTheDead
{
    class clsFacialExpression : ITheatreEvent
    {
        public clsAgainstTheDeadGame.cstTheatreEventType lngType { get { return clsAgainstTheDeadGame.cstTheatreEventType.cstFacialExpression; } set { } }
        public string strText01 { get { return ""; } set { } }
        public int lngStart { get { return lngLocalStart; } set { lngLocalStart = value; } }
        public int lngDuration { get { return lngLocalDuration; } set { lngLocalDuration = value; } }
        /// <summary>
        /// Wink maps to 1, talk to 2, death to 3, and any other expression to 0.
        /// </summary>
        public int lngValue01 { get { int lngTmpValue = 0; switch (lngExpression) { case clsAgainstTheDeadGame.cstFacialExpression.cstWink: lngTmpValue = 1; break; case clsAgainstTheDeadGame.cstFacialExpression.cstTalk: lngTmpValue = 2; break; case clsAgainstTheDeadGame.cstFacialExpression.cstDeath: lngTmpValue = 3; break; } return lngTmpValue; } set { } }
        public int lngValue02 { get { return lngTarget; } set { lngTarget = value; } }
        public int lngValue03 { get { return 0; } set { } }

        public clsAgainstTheDeadGame.cstFacialExpression lngExpression = clsAgainstTheDeadGame.cstFacialExpression.cstWink;
        /// <summary>
        /// -1 until the constructor sets the caller's target.
        /// </summary>
        public int lngTarget = -1;

        // ---------- Single cache control flags ----------
        private int lngLocalStart = 0;
        /// <summary>
        /// A default of 100 that the constructor always replaces.
        /// </summary>
        private int lngLocalDuration = 100;

        public clsFacialExpression(clsAgainstTheDeadGame.cstFacialExpression Expression, int Target, int Start, int Duration)
        {
            lngExpression = Expression;
            lngTarget = Target;
            lngStart = Start;
            lngDuration = Duration;
        }
    }
}
