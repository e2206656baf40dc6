/*
 * Draws RadialProgress as a ring: a full circle in the border colour, with a progress arc laid
 * over it. The arc starts at twelve o'clock and sweeps clockwise in proportion to Progress over
 * Max. The constructor enables drawing, and OnElementPropertyChanged calls Invalidate for visual
 * properties. Android then calls OnDraw, which reads the current element values and sizes
 * everything from the shorter side of the canvas.
 */
using Android.Content;
using Android.Graphics;
using HydraCrossPlatform.Controls;
using HydraCrossPlatform.Droid.ControlRenderers;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(RadialProgress), typeof(RadialProgressRenderer))]
namespace HydraCrossPlatform.Droid.ControlRenderers
{
    /// <summary>
    /// Represents progress UI from 0% to 100%
    /// </summary>
    public class RadialProgressRenderer : VisualElementRenderer<RadialProgress>
    {
        #region Protected methods

        public RadialProgressRenderer()
        {
            // A view group skips OnDraw by default. Without this call the ring would never be
            // painted.
            this.SetWillNotDraw(false);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Only properties that change the appearance trigger a redraw. Any other property
            // change leaves the current drawing as it is.
            if (e.PropertyName == RadialProgress.ProgressProperty.PropertyName ||
                e.PropertyName == RadialProgress.BorderColorProperty.PropertyName ||
                e.PropertyName == RadialProgress.FillColorProperty.PropertyName ||
                e.PropertyName == RadialProgress.MaxReachedColorProperty.PropertyName ||
                e.PropertyName == RadialProgress.TextColorProperty.PropertyName ||
                e.PropertyName == RadialProgress.DisplayModeProperty.PropertyName ||
                e.PropertyName == RadialProgress.ProgressTextProperty.PropertyName)
            {
                this.Invalidate();
            }
        }

        protected override void OnDraw(Canvas canvas)
        {
            HydraCrossPlatform.Controls.RadialProgress control = Element;
            float cx = 0f;
            float cy = 0f;
            float circleSize = 0f;
            float lineWidth = 10f;

            cx = canvas.Width / 2f;
            cy = canvas.Height / 2f;

            float radialScreenX;
            float radialScreenY;

            // Sizing uses the shorter side, so the ring stays circular and centred. For a 300×200
            // canvas: lineWidth is 200/30 ≈ 6.67 and circleSize is 100 − 6.67 ≈ 93.33.
            // radialScreenX is (150 − 100) + 6.67 + 3.33 = 60 and radialScreenY is 10. This gives
            // an arc box from (60,10) to (240,190), a 180‑pixel square.
            if (canvas.Width > canvas.Height)
            {
                lineWidth = canvas.Height / 30f;
                circleSize = (canvas.Height / 2f) - lineWidth;
                radialScreenX = (canvas.Width / 2f - canvas.Height / 2f) + lineWidth + (lineWidth / 2f);
                radialScreenY = lineWidth + (lineWidth / 2f);
            }
            else
            {
                lineWidth = canvas.Width / 30f;
                circleSize = (canvas.Width / 2f) - lineWidth;

                radialScreenY = (canvas.Height / 2f - canvas.Width / 2f) + lineWidth + (lineWidth / 2f);
                radialScreenX = lineWidth + (lineWidth / 2f);
            }

            int progress = control.Progress;
            var borderColor = control.BorderColor.ToAndroid();
            // Once Progress reaches or passes Max, the full ring switches to the max-reached
            // colour.
            if (progress >= control.Max)
                borderColor = control.MaxReachedBorderColor.ToAndroid();
            var fillCol = control.FillColor.ToAndroid();

            Android.Graphics.Paint paint = new Android.Graphics.Paint();
            paint.Color = borderColor;
            paint.StrokeWidth = lineWidth;
            paint.AntiAlias = true;
            paint.SetStyle(Android.Graphics.Paint.Style.Stroke);
            // The background ring is drawn 4 pixels inside circleSize, with the same stroke width
            // as the arc.
            canvas.DrawCircle(cx, cy, circleSize - 4, paint);

            paint.Color = fillCol;
            paint.StrokeWidth = lineWidth;
            paint.AntiAlias = true;
            paint.SetStyle(Android.Graphics.Paint.Style.Fill);
            RectF oval = new RectF();
            paint.SetStyle(Android.Graphics.Paint.Style.Stroke);
            // Android measures angles clockwise from three o'clock, so 270 degrees is the top of
            // the circle.
            float radialStartPoint = 270f;
            // The sweep angle is the fraction of Max scaled to 360 degrees. For example, Progress
            // 25 with Max 100 gives 90 degrees, a quarter ring. The value is computed in floats,
            // so partial degrees are kept.
            float radialEndPoint = (float)(progress * 360) / (float)control.Max;
            oval.Set(radialScreenX, radialScreenY, (canvas.Width - radialScreenX), canvas.Height - radialScreenY);

            //Draw the circle
            canvas.DrawArc(oval, radialStartPoint, radialEndPoint, false, paint);
        }

        #endregion Protected methods
    }
}
