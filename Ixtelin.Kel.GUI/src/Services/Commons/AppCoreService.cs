/*
 * Singleton that brings the app to Ready. Start puts a default UserConfig into DataRepository when
 * none is stored, registers a window statistics module with DCSService, then sets Status. Each
 * real change of Status is broadcast through Messenger.Default under StatusChangedMessageToken,
 * and setting the same value sends nothing.
 */
using System;
using System.IO;
using Ixtelin.Kel.Model.Core;
using Ixtelin.Kel.Model.System;
using Ixtelin.Kel.Services.BigData;
using Ixtelin.WPF.Library.MVVM.Messaging;

namespace Ixtelin.Kel.Services.Commons
{
    /// <summary>
    /// The app core: prepares the shared data and statistics, and announces each status change.
    /// </summary>
    public class AppCoreService
    {
        /// <summary>
        /// The token of the status change message, which AppController registers with.
        /// </summary>
        public const string StatusChangedMessageToken = "AppCore_StatusChangedMessage";

        private static readonly AppCoreService _default = new AppCoreService();

        /// <summary>
        /// Starts at Stopped, the enum's first value, so Stop before any Start sends no message.
        /// </summary>
        private AppCoreStatuses _status;

        public static AppCoreService Default
        {
            get { return AppCoreService._default; }
        }

        public AppCoreStatuses Status
        {
            get { return this._status; }
            private set
            {
                if (this._status == value) return;
                this._status = value;
                Messenger.Default.Send(new NotificationMessage<AppCoreStatuses>(value), StatusChangedMessageToken);
            }
        }

        public void Start()
        {
            if (DataRepository.Default["UserConfig"] == null)
            {
                DataRepository.Default["UserConfig"] = new UserConfig();
            }

            // The statistics file goes under the user's local application data folder.
            DCSService.RegisterDetectModule(
                new WindowDetectModule(Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    @"Ixtelin\IxtelinCortex\DCS\WindowDetect.avro")));
            // Set last, so listeners woken by Ready find the user config and module already in
            // place.
            this.Status = AppCoreStatuses.Ready;
        }

        public void Stop()
        {
            this.Status = AppCoreStatuses.Stopped;
        }
    }
}
