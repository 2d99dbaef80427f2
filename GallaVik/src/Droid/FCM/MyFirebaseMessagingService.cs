/*
 * Receives Firebase push messages and, when the user has notifications enabled, shows each one as
 * a system notification that opens MainActivity. The title and body come from the notification
 * payload, or from the data payload's "title" and "body" keys when there is none. Posting also
 * sets the from-notification preference and sets the launcher badge to 1.
 */
using Android.App;
using Firebase.Messaging;
using ME.Leolin.Shortcutbadger;
using GallaVik.Helpers;
using System;

namespace GallaVik.Droid.FCM
{
    [Service(Exported = false)]
    [IntentFilter(["com.google.firebase.MESSAGING_EVENT"])]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        #region Declaration
        private const string TAG = "MyFirebaseMsgService";
        private const string CHANNEL_ID = "gallavik_notifications";
        /// <summary>
        /// Body and title are kept in fields and overwritten by each message.
        /// </summary>
        private string body = string.Empty;
        private string title = string.Empty;
		#endregion

		#region OnMessageReceived
		/// <summary>
		/// This method is trigger when we get notification
		/// </summary>
		/// <param name="message"></param>
		public override void OnMessageReceived(RemoteMessage message)
        {
            RemoteMessage.Notification notification = message.GetNotification();
            if (notification != null)
            {
                body = notification.Body;
                title = notification.Title;
            }
            else
            {
                var res = message.Data;
                // Indexing throws if a data message lacks "body" or "title"; the exception is not
                // caught here.
                body = res["body"];
                title = res["title"];
            }

            // This is the preference that RegisterNotification sets on Register and clears on
            // DeRegister.
            if (GallaVikPreferences.GetNotificationPreference())
            {
                SendNotification(body, title);
            }
        }
        #endregion

        #region OnNewToken
        /// <summary>
        /// OnNewToken
        /// </summary>
        /// <param name="p0"></param>
        public override void OnNewToken(string p0) => base.OnNewToken(p0);
        #endregion

        #region SendNotification

        /// <summary>
        /// Show notification on the basis of receive
        /// </summary>
        /// <param name="messageBody"></param>
        private void SendNotification(string messageBody,string messageTitle)
        {
            // Any failure while building or posting is swallowed, so the message is dropped
            // silently.
            try
            {
                GallaVikPreferences.SetFromNotificationStatus(true);
                var intent = new Android.Content.Intent(this, typeof(MainActivity));
                intent.AddFlags(Android.Content.ActivityFlags.ClearTop);
                // Android 12 (S) and later require a mutability flag on pending intents.
                // UpdateCurrent with request code 0 makes every notification reuse one pending
                // intent, refreshing its contents.
                var flags = Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.S ? PendingIntentFlags.Mutable | PendingIntentFlags.UpdateCurrent : PendingIntentFlags.UpdateCurrent;
                var pendingIntent = PendingIntent.GetActivity(Microsoft.Maui.ApplicationModel.Platform.AppContext, 0, intent, flags);

                var defaultSoundUri = Android.Media.RingtoneManager.GetDefaultUri(Android.Media.RingtoneType.Notification);

                // From Android 8 (O) every notification must be posted to a channel.
                if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.O)
                {
                    // Creating a channel that already exists is a no-op, so repeating this for
                    // each message keeps the existing channel.
                    var channel = new NotificationChannel(CHANNEL_ID, "Notifications", NotificationImportance.Default);
                    NotificationManager.FromContext(Microsoft.Maui.ApplicationModel.Platform.AppContext).CreateNotificationChannel(channel);
                }

                Android.App.Notification.Builder notificationBuilder = new Android.App.Notification.Builder(Microsoft.Maui.ApplicationModel.Platform.AppContext)
                    .SetContentTitle(messageTitle)
                    .SetContentText(messageBody)
                    .SetAutoCancel(true)
                    .SetContentIntent(pendingIntent)
                    .SetSound(defaultSoundUri)
                    .SetBadgeIconType(NotificationBadgeIconType.Small);

                if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.O)
                {
                    notificationBuilder.SetChannelId(CHANNEL_ID);
                }

                // Version 21 is Lollipop; older devices get the app icon as the small icon.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    notificationBuilder.SetSmallIcon(Resource.Drawable.notification); // you may have to change this according to you app needs
                }
                else
                {
                    notificationBuilder.SetSmallIcon(Resource.Drawable.appicon); // you may have to change this according to you app needs
                }
                var notificationManager = NotificationManager.FromContext(Microsoft.Maui.ApplicationModel.Platform.AppContext);
                // The badge is set to 1 on each message, not incremented.
                ShortcutBadger.ApplyCount(Microsoft.Maui.ApplicationModel.Platform.AppContext, 1);
                // Id 0 is reused, so each new notification replaces the one still showing.
                notificationManager.Notify(0, notificationBuilder.Build());
            }
            catch (Exception) { }
        }
		#endregion
	}

}
