using System.Windows.Forms;

namespace GalvoRix
{
    /// <summary>
    /// The program ships English only: Translate gives the text back as it is.
    /// </summary>
    public static class LangTranslator
    {
        public static string Translate(string text)
        {
            return text;
        }

        /// <summary>
        /// Walks the whole control tree depth first, setting each parent's text before its
        /// children's.
        /// </summary>
        public static void TranslateAllControls(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                control.Text = Translate(control.Text);
                TranslateAllControls(control.Controls);
            }
        }
    }
}
