using System;
using System.Media;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Ixtelin.Kel.Services
{
    public enum SoundType
    {
        Click,
        Toggle,
        Focus
    }

    public static class PlaySoundService
    {
        /// <summary>
        /// Toggle for a toggle button (check box, radio button), else Click.
        /// </summary>
        public static SoundType GetSoundType(ButtonBase button)
        {
            return button is ToggleButton ? SoundType.Toggle : SoundType.Click;
        }

        /// <summary>
        /// Starts the sound of that type and returns without waiting for it to end.
        /// </summary>
        public static void PlaySoundAsync(SoundType type)
        {
            var uri = new Uri(string.Format("pack://application:,,,/src/Resources/Sounds/{0}.wav", type));
            var player = new SoundPlayer(Application.GetResourceStream(uri).Stream);
            player.Play();
        }
    }
}
