/*
 * A TableLayoutPanel that paints itself with optimized double buffering, doing all painting in
 * WM_PAINT to cut flicker on redraw; the second constructor also adds it to a designer container.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace GalvoRix
{
    public class DBTableLayoutPanel : TableLayoutPanel
    {
        public DBTableLayoutPanel()
        {
            this.SetStyle(
               ControlStyles.UserPaint |
               ControlStyles.AllPaintingInWmPaint |
               ControlStyles.OptimizedDoubleBuffer, true);
        }
        public DBTableLayoutPanel(IContainer container)
        {
            container.Add(this);

            this.SetStyle(
              ControlStyles.UserPaint |
              ControlStyles.AllPaintingInWmPaint |
              ControlStyles.OptimizedDoubleBuffer, true);
        }
    }
}
