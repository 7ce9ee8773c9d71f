namespace Bellero.Infrastructure.Interfaces.UserNotification
{
    /// <summary>
    /// Where a popup window stood and how large it was when it closed, so the caller can open the
    /// next one at the same place.
    /// </summary>
    public class WindowLocation
    {
        public WindowLocation(double left, double top, double width, double height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        public double Height { get; }

        public double Left { get; }

        public double Top { get; }

        public double Width { get; }
    }
}
