namespace Pomocne
{
    /// <summary>
    /// To samo szyfrowanie co <see cref="DlaNexo_WPF.Szyfrowanie"/>, pod przestrzenią Pomocne.
    /// </summary>
    public class Szyfrowanie : DlaNexo_WPF.Szyfrowanie
    {
    }
}
