using System;

namespace RennoMex.CommonLib
{
    /// <summary>
    /// Base of the interface, logger and database exceptions. Its message is the coded text of
    /// ErrorCode in the chosen Language, with the device name and the error information.
    /// </summary>
    [Serializable]
    public class ErrorExeption : Exception
    {
        public ErrorCode ErrorCode { get; set; }
        public string ErrorInfo { get; set; }
        public Exception LowLewelException { get; set; }
        public ErrorAction Action { get; set; }
        public string DeviceName { get; set; }
        public string Response { get; set; }
        public ErrorLanguage Language { get; set; }

        public ErrorExeption()
        {
        }

        public override string Message
        {
            get { return CodedErrors.GetErrorMessage(DeviceName, ErrorCode, Language, ErrorInfo); }
        }
    }
}
