namespace ASRepository
{
    public delegate void LanguageChangedEventHandler(object sender, LanguageChangedEventArgs e);
}
