/*
 * Turns gamepad buttons into keyboard presses. Initialize starts a 100 ms dispatcher timer. Each
 * tick reads pad 0 through XInput and keeps only the buttons that are down now but were not down
 * at the last tick. It then sends the mapped key for each one through KeyboardProxy.Press, so
 * holding a button gives one press.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Threading;

namespace Ixtelin.Kel.Services.WindowsSystem
{
    /// <summary>
    /// Polls the first XInput pad and turns a newly pressed D-pad direction, A or B into a key
    /// press.
    /// </summary>
    public static class Gamepad
    {
        /// <summary>
        /// Button bit masks of the XInput state mapped to the keys sent; several new bits in one
        /// tick send several keys.
        /// </summary>
        private static readonly Dictionary<ushort, Key> ButtonKeys = new Dictionary<ushort, Key>
        {
            { 0x0001, Key.Up },
            { 0x0002, Key.Down },
            { 0x0004, Key.Left },
            { 0x0008, Key.Right },
            { 0x1000, Key.Enter },
            { 0x2000, Key.Escape }
        };

        private static DispatcherTimer _timer;
        private static ushort _lastButtons;

        /// <summary>
        /// Field order and sizes follow the native XInput state struct, so the P/Invoke call can
        /// fill it directly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct XInputState
        {
            public uint PacketNumber;
            public ushort Buttons;
            public byte LeftTrigger;
            public byte RightTrigger;
            public short ThumbLX;
            public short ThumbLY;
            public short ThumbRX;
            public short ThumbRY;
        }

        [DllImport("xinput1_4.dll")]
        private static extern int XInputGetState(int userIndex, out XInputState state);

        public static void Initialize()
        {
            _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
            _timer.Tick += Timer_Tick;
            _timer.Start();
        }

        private static void Timer_Tick(object sender, EventArgs e)
        {
            XInputState state;
            try
            {
                // A pad that is not connected reads as no button pressed.
                if (XInputGetState(0, out state) != 0) state = default(XInputState);
            }
            catch (DllNotFoundException)
            {
                // Without the XInput library, polling stops; the timer stays stopped until
                // Initialize runs again.
                _timer.Stop();
                return;
            }

            // Example: last 0x0001, now 0x0003 gives pressed 0x0002, so only Down is sent.
            var pressed = (ushort)(state.Buttons & ~_lastButtons);
            _lastButtons = state.Buttons;
            foreach (var buttonKey in ButtonKeys)
            {
                if ((pressed & buttonKey.Key) != 0)
                {
                    KeyboardProxy.Press(buttonKey.Value);
                }
            }
        }
    }
}
