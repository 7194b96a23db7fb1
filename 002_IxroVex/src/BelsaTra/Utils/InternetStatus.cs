namespace BelsaTra.Utils
{
    /// <summary>
    /// The program-wide "no internet" flag. Network failures set it; while a login runs, a failure
    /// does not set it (the login reports its own errors).
    /// </summary>
    public class InternetStatus
    {
        public static InternetStatus Instance { get; } = new InternetStatus();

        bool noInternetAvailable;

        public bool NoInternetAvailable
        {
            get { return noInternetAvailable; }
            set
            {
                if (value && DontSetNoInternetFlag_LoginInProgress)
                    return;
                noInternetAvailable = value;
            }
        }

        public bool DontSetNoInternetFlag_LoginInProgress { get; set; }
    }
}
