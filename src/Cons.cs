namespace Util
{
    public static class Cons
    {
        /// <summary>
        /// Message numbers (indexes into Global.MessageContent).
        /// </summary>
        public enum MsgIndex
        {
            Component_Data_Removed = 245
        }
    }
}
