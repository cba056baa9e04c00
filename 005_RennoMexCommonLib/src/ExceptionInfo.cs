namespace RennoMex.CommonLib
{
    /// <summary>
    /// What an error is reported with: the device it happened on, the action the user is offered
    /// and additional information.
    /// </summary>
    public class ExceptionInfo
    {
        public string DeviceName { get; set; }
        public ErrorAction Action { get; set; }
        public string Info { get; set; }

        public ExceptionInfo(string deviceName, ErrorAction action, string info)
        {
            DeviceName = deviceName;
            Action = action;
            Info = info;
        }
    }
}
