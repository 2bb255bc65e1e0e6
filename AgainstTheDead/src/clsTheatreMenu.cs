/*
 * A theatre event that opens one of the game's menus at a relative screen position. Its type is
 * fixed to cstMenu. The text and value slots return "" or 0 and discard writes, while lngStart and
 * lngDuration are backed by private fields.
 */
using Microsoft.Xna.Framework.Graphics;

namespace AgainstTheDead
{
    internal class clsTheatreMenu : ITheatreEvent
    {
        // *************************************************************************************
        public clsAgainstTheDeadGame.cstTheatreEventType lngType
        { get { return clsAgainstTheDeadGame.cstTheatreEventType.cstMenu; } set { } }

        // *************************************************************************************
        public string strText01 { get { return ""; } set { } }

        // *************************************************************************************
        private int lngLocalStart = 0;
        public int lngStart { get { return lngLocalStart; } set { lngLocalStart = value; } }

        // *************************************************************************************
        private int lngLocalDuration = 1;
        /// <summary>
        /// The constructor never sets the duration, so it stays 1 unless assigned afterwards.
        /// </summary>
        public int lngDuration { get { return lngLocalDuration; } set { lngLocalDuration = value; } }

        // *************************************************************************************
        public int lngValue01 { get { return 0; } set { } }

        // *************************************************************************************
        public int lngValue02 { get { return 0; } set { } }

        // *************************************************************************************
        public int lngValue03 { get { return 0; } set { } }

        // *************************************************************************************
        public int lngRelPositionX = 0;
        
        // *************************************************************************************
        public int lngRelPositionY = 0;

        // *************************************************************************************
        public clsAgainstTheDeadGame.cstMenuPhase lngMenu = clsAgainstTheDeadGame.cstMenuPhase.cstPause;

        // *************************************************************************************
        public clsTheatreMenu(
            clsAgainstTheDeadGame.cstMenuPhase MenuID, int RelPositionX, int RelPositionY,
            int Start)
        {
            // lngMenu defaults to cstPause, but the constructor always replaces it with MenuID.
            lngStart = Start;
            lngRelPositionX = RelPositionX;
            lngRelPositionY = RelPositionY;
            lngMenu = MenuID;
        } //clsTheatreMenu

        // *************************************************************************************
				
		
    } //clsTheatreMenu
} //AgainstTheDead
