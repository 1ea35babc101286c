namespace MireTec.Common
{
    /// <summary>
    /// Product types as stored in Product.Type; 4 are the classified ads.
    /// </summary>
    public enum PostType
    {
        Sale = 1,
        ViewerPage = 2,
        Code = 3
    }

    /// <summary>
    /// What DomainController.Customerlogin finds for the posting customer.
    /// </summary>
    public enum CheckStatus
    {
        NoUser = 0,
        NewPost = 1,
        HaveLogin = 2,
        BlankAccount = 3,
        UserNameOrPassWord = 4,
        HaveLogout = 5,
        Blank = 6
    }

    /// <summary>
    /// User.UserState values.
    /// </summary>
    public enum UserStateConstants
    {
        offline = 0,
        online = 1
    }

    public static class LanguageConstants
    {
        public const int VIETNAM = 1;
        public const int ENGLISH = 2;
    }

    /// <summary>
    /// First item of the arrays that the admin JSON actions answer with.
    /// </summary>
    public static class JsonMessageType
    {
        public const string success = "success";
        public const string error = "error";
    }
}
