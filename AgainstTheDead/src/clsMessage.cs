/*
 * A displayable text together with its display width, row count and an ID. The two-argument
 * constructor fixes the row count at 1, and the three-argument one sets it from the caller.
 */
namespace AgainstTheDead
{
    internal class clsMessage
    {
        // *************************************************************************************
        public string strMessage = "";

        // *************************************************************************************
        public int lngWidth = 100;

        // *************************************************************************************
        public int lngRowCount = 1;

        // *************************************************************************************
        public int lngID = 0;

        // *************************************************************************************
        public clsMessage(int Width, string Message)
        {
            lngWidth = Width;
            strMessage = Message;
            lngRowCount = 1;
        } //clsMessage

        // *************************************************************************************
        public clsMessage(int Width, string Message, int RowCount)
        {
            lngWidth = Width;
            strMessage = Message;
            // RowCount is stored as given, with no check for zero or negative values.
            lngRowCount = RowCount;
        } //clsMessage

        // *************************************************************************************
    } //clsMessage
} //AgainstTheDead
