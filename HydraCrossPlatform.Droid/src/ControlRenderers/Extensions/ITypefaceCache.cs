/*
 * Stores, looks up and removes Android typefaces by string key.
 */
using System;
using Android.Graphics;

namespace HydraCrossPlatform.Droid.ControlRenderers.Extensions
{
    public interface ITypefaceCache
    {
        void StoreTypeface(String key, Typeface typeface);

        void RemoveTypeface(String key);

        Typeface RetrieveTypeface(String key);
    }
}
