/*
 * A typeface span that applies a given Typeface to text. Bold or italic styling that the new
 * typeface cannot supply itself is simulated on the paint.
 */
using Android.Graphics;
using Android.Text;
using Android.Text.Style;

namespace HydraCrossPlatform.Droid.DependencyServices
{
    public class CustomTypefaceSpan : TypefaceSpan
    {
        private Typeface newType;

        public CustomTypefaceSpan(string family, Typeface type) : base(family)
        {
            newType = type;
        }

        public override void UpdateDrawState(TextPaint ds)
        {
            applyCustomTypeFace(ds, newType);
        }

        public override void UpdateMeasureState(TextPaint paint)
        {
            applyCustomTypeFace(paint, newType);
        }

        /// <summary>
        /// Only style bits that the old paint had and the new typeface lacks are faked. For
        /// example, an old BoldItalic (3) paired with an Italic (2) typeface gives 3 &amp; ~2 = 1,
        /// so only bold is faked. A null old typeface counts as Normal (0), so nothing is faked.
        /// </summary>
        private static void applyCustomTypeFace(Paint paint, Typeface tf)
        {
            int oldStyle;
            Typeface old = paint.Typeface;
            if (old == null)
            {
                oldStyle = 0;
            }
            else
            {
                oldStyle = (int)old.Style;
            }
            int fake = oldStyle & ~(int)tf.Style;
            if ((fake & (int)TypefaceStyle.Bold) != 0)
            {
                paint.FakeBoldText = true;
            }
            if ((fake & (int)TypefaceStyle.Italic) != 0)
            {
                // A negative skew slants glyphs to the right, which imitates italics.
                paint.TextSkewX = -0.25f;
            }
            paint.SetTypeface(tf);
        }
    }
}
