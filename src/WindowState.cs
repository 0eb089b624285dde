/*
 * Holds the window size and position, with defaults that apply until a saved state is loaded.
 */
using System.Drawing;

namespace Rmcd
{
    public class WindowState
    {
        public Size WindowSize { get; set; } = new Size(800, 600);
        public Point WindowLocation { get; set; } = new Point(100, 100);
    }
}
