/*
 * Defines the handler signature and empty argument type for language-change notifications.
 */
namespace ASRepository
{
    public delegate void LanguageChangedEventHandler(object sender, LanguageChangedEventArgs e);

    public class LanguageChangedEventArgs : System.EventArgs
    {
    }
}
