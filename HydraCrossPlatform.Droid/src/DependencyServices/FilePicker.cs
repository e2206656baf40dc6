/*
 * Picks a file through the FilePicker plugin and returns its bytes, and reads or writes whole
 * files at a path.
 */
using System.Threading.Tasks;
using Android.Content;
using HydraCrossPlatform.DependencyServices;
using HydraCrossPlatform.Services.Interfaces;
using IO = System.IO;
using Plugin.FilePicker;
using System;
using Android.Runtime;
using Android.Content.Res;
using Android.OS;
using Java.IO;
using System.IO;
using Android.Content.PM;

namespace HydraCrossPlatform.Droid.DependencyServices
{
	public class FilePicker: IFilePicker
	{
        public async Task<byte[]> PickFile()
		{
            Plugin.FilePicker.Abstractions.FileData pickedFile;
            pickedFile = await CrossFilePicker.Current.PickFile();

            // A null result, meaning no file was picked, is passed on as null.
            if (pickedFile != null)
            {
                return pickedFile.DataArray;
            }

            return null;
        }

        public void WriteFiles(string filepath, byte[] arrbytes)
        {
            // Creates the file or overwrites it completely.
            IO.File.WriteAllBytes(filepath, arrbytes);
        }


        public byte[] ReadFiles(string filepath)
        {
            return IO.File.ReadAllBytes(filepath);
        }
	}
}
