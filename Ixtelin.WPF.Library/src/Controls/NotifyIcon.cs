/*
 * WPF element that owns a Windows Forms tray icon. IconSource is converted to a GDI icon whenever
 * it changes. A right mouse release on the icon raises RightMouseClick and opens this element's
 * ContextMenu at the pointer. Custom balloons are arbitrary elements, each shown in its own popup,
 * tracked by element, and closed on request, on timeout or on Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Ixtelin.WPF.Library.Controls
{
    /// <summary>
    /// The tray icon, over a Windows Forms NotifyIcon, with custom balloon tips shown in popups at
    /// the bottom right of the work area.
    /// </summary>
    public class NotifyIcon : FrameworkElement, IDisposable
    {
        public static readonly DependencyProperty IconSourceProperty =
            DependencyProperty.Register(
                "IconSource", typeof(ImageSource), typeof(NotifyIcon),
                new FrameworkPropertyMetadata(null, OnIconSourceChanged));

        public static readonly RoutedEvent RightMouseClickEvent =
            EventManager.RegisterRoutedEvent(
                "RightMouseClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NotifyIcon));

        private readonly System.Windows.Forms.NotifyIcon _trayIcon;
        /// <summary>
        /// Keyed by the balloon element; an entry marks a balloon as shown, which stops a second
        /// popup for the same element.
        /// </summary>
        private readonly Dictionary<UIElement, Popup> _balloons = new Dictionary<UIElement, Popup>();

        public NotifyIcon()
        {
            this._trayIcon = new System.Windows.Forms.NotifyIcon { Visible = true };
            this._trayIcon.MouseUp += this.TrayIcon_MouseUp;
        }

        public ImageSource IconSource
        {
            get { return (ImageSource)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }

        public bool Visible
        {
            get { return this._trayIcon.Visible; }
            set { this._trayIcon.Visible = value; }
        }

        public event RoutedEventHandler RightMouseClick
        {
            add { AddHandler(RightMouseClickEvent, value); }
            remove { RemoveHandler(RightMouseClickEvent, value); }
        }

        private static void OnIconSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only bitmap sources convert; any other ImageSource, or null, leaves the current tray
            // icon unchanged.
            var bitmapSource = e.NewValue as BitmapSource;
            if (bitmapSource == null) return;

            // Round-trips through PNG in memory so System.Drawing can read the WPF bitmap and make
            // an icon handle from it.
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                stream.Position = 0;
                using (var bitmap = new System.Drawing.Bitmap(stream))
                {
                    ((NotifyIcon)d)._trayIcon.Icon = System.Drawing.Icon.FromHandle(bitmap.GetHicon());
                }
            }
        }

        private void TrayIcon_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button != System.Windows.Forms.MouseButtons.Right) return;

            // Raised before the menu opens, so handlers run first.
            RaiseEvent(new RoutedEventArgs(RightMouseClickEvent, this));
            if (this.ContextMenu != null)
            {
                // With this element as the target, the menu items' commands reach the window's
                // command bindings.
                this.ContextMenu.PlacementTarget = this;
                this.ContextMenu.Placement = PlacementMode.MousePoint;
                this.ContextMenu.IsOpen = true;
            }
        }

        public void ShowCustomBalloonTip(UIElement balloon, PopupAnimation animation, int? timeout)
        {
            if (this._balloons.ContainsKey(balloon)) return;

            // Measured with unbounded space so DesiredSize is the balloon's natural size before it
            // is placed.
            balloon.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            var workArea = SystemParameters.WorkArea;
            // Example: a work area ending at 1920, 1040 and a 300 by 120 balloon give offsets 1620
            // and 920, so the balloon's bottom right meets the work area's.
            var popup = new Popup
            {
                Child = balloon,
                AllowsTransparency = true,
                PopupAnimation = animation,
                StaysOpen = true,
                Placement = PlacementMode.AbsolutePoint,
                HorizontalOffset = workArea.Right - balloon.DesiredSize.Width,
                VerticalOffset = workArea.Bottom - balloon.DesiredSize.Height
            };
            this._balloons.Add(balloon, popup);
            popup.IsOpen = true;

            // Without a timeout the balloon stays until CloseCustomBalloonTip or Dispose; the
            // value is in milliseconds.
            if (timeout.HasValue)
            {
                var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(timeout.Value) };
                timer.Tick += (s, e) =>
                {
                    // Stopped first so it fires once; if the balloon was already closed, the close
                    // below finds nothing and returns.
                    timer.Stop();
                    this.CloseCustomBalloonTip(balloon);
                };
                timer.Start();
            }
        }

        public void CloseCustomBalloonTip(UIElement balloon)
        {
            Popup popup;
            if (!this._balloons.TryGetValue(balloon, out popup)) return;

            // Removed from the dictionary so the same element can be shown again later.
            this._balloons.Remove(balloon);
            popup.IsOpen = false;
            // Detaching the child frees the element from this popup, since an element can have
            // only one parent.
            popup.Child = null;
        }

        public void Dispose()
        {
            // Iterates a copy because closing removes entries from the dictionary.
            foreach (var balloon in new List<UIElement>(this._balloons.Keys))
            {
                this.CloseCustomBalloonTip(balloon);
            }

            this._trayIcon.Visible = false;
            this._trayIcon.Dispose();
        }
    }
}
