/*
 * Defines seven distinct string constants, each beginning with "token_", named for navigation, the
 * UI dispatcher, animations, the progress bar and going back.
 */
namespace MiniJi.Common
{
    public class Constants
    {
        public const string TOKEN_NAVIGATION = "token_navigation";
        public const string TOKEN_UIDISPATCHER = "token_uidispatcher";
        public const string TOKEN_ANIMATION = "token_animation";
        public const string TOKEN_SHOWWARNINGANI = "token_showwarningAni";
        public const string TOKEN_CLEARANIMATION = "token_clearAnimation";
        public const string TOKEN_PROGRESSBAR = "token_progressbar";
        public const string TOKEN_GOBACK = "token_goback";
    }
}
