namespace WebSite.Models.Extender
{
    /// <summary>
    /// Answer of a file upload shown to the user as an alert: whether it worked and the message.
    /// </summary>
    public class AlertResult<TResult, TMessage>
    {
        public AlertResult(TResult result, TMessage message)
        {
            Result = result;
            Message = message;
        }

        public TResult Result { get; set; }
        public TMessage Message { get; set; }
    }

    /// <summary>
    /// Answer of a file upload that worked: the result and the name of the file loaded.
    /// </summary>
    public class UpLoadFileAlertResult<TResult, TFileName>
    {
        public UpLoadFileAlertResult(TResult result, TFileName fileName)
        {
            Result = result;
            FileName = fileName;
        }

        public TResult Result { get; set; }
        public TFileName FileName { get; set; }
    }
}
