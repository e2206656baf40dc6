/*
 * Starts Android intents from the current activity to open the dialer, compose an email and share
 * a file.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using Android.Widget;
using Plugin.CurrentActivity;
using AndroidClass = Android;
using AndroidNetUri = Android.Net.Uri;
using JavaIoFile = Java.IO.File;

namespace HydraCrossPlatform.Droid.DependencyServices
{
    public class ShareDialog : IShareDialog
    {
        public void Call(string callNumber)
        {
            // ActionDial only opens the dialer with the number filled in; it does not place the
            // call.
            var intent = new Intent(Intent.ActionDial, AndroidNetUri.FromParts("tel", callNumber, null));
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        public void SendMail(string toEmail)
        {
            // The mailto URI limits the chooser to email apps; the subject is fixed and the body
            // is empty.
            var intent = new Intent(Intent.ActionSendto, AndroidNetUri.Parse("mailto:" + toEmail));
            intent.PutExtra(Intent.ExtraSubject, "Emergency Support");
            intent.PutExtra(Intent.ExtraText, "");
            CrossCurrentActivity.Current.Activity.StartActivity(Intent.CreateChooser(intent, "Contact Us"));
        }


        public void Show(string path, string message)
        {
            Intent intent = new Intent(Intent.ActionSend);
            // The shared file is announced as plain text whatever its real contents.
            intent.SetType("text/plain");

            var data = new JavaIoFile(path);
            // The authority is the package name plus ".provider", so it must match the
            // FileProvider declared for the app; the file must lie in one of that provider's
            // configured paths.
            var apkURI = FileProvider.GetUriForFile(Application.Context, Application.Context.PackageName + ".provider", data);
            intent.PutExtra(Intent.ExtraStream, apkURI);
            CrossCurrentActivity.Current.Activity.StartActivity(Intent.CreateChooser(intent, message));
        }

    }
}
