namespace HydraCrossPlatform
{
    /// <summary>
    /// Platform contract for sharing a file, calling a number and writing an email.
    /// </summary>
    public interface IShareDialog
    {
        void Show(string path, string message);

        void Call(string callNumber);

        void SendMail(string toEmail);
    }
}
