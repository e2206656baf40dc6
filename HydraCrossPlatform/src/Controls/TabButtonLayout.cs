/*
 * Lays out a row of TabButton children and keeps one of them marked as selected. Shared look
 * values (selection color, text color, selected text color, text size) are bindable properties;
 * their change callbacks push each new value to every current child, and OnChildAdded copies the
 * current values onto each button as it joins, so new and existing buttons match. Each added
 * button gets a tap recognizer that calls TabButtonSelected with its index, which sets
 * SelectedIndex; that property's callback moves the Selected flag from the old button to the new
 * one before the button's own Command runs. Spacing only triggers a fresh layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace HydraCrossPlatform.Controls
{
    public class TabButtonLayout : Layout<TabButton>
    {
        /// <summary>
        /// Two-way, so a tap that changes the selection flows back to a bound source; the default
        /// of 0 selects the first button.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(
        propertyName: nameof(SelectedIndex),
        returnType: typeof(int),
        declaringType: typeof(TabButtonLayout),
        defaultValue: 0,
        defaultBindingMode: BindingMode.TwoWay,
        propertyChanged: OnSelectedIndexChanged);

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        /// <summary>
        /// Moves the Selected flag from the old button to the new one, but only when both indexes
        /// fall inside Children; otherwise nothing changes. For example, going from 0 to 2 with
        /// three buttons clears button 0 and sets button 2.
        /// </summary>
        static void OnSelectedIndexChanged(BindableObject bindableObject, object oldValue, object newValue)
        {
            var tabButtonLayout = bindableObject as TabButtonLayout;
            if (tabButtonLayout != null && newValue is int selectedIndex && oldValue is int oldIndex)
            {
                if (selectedIndex < tabButtonLayout.Children.Count && oldIndex < tabButtonLayout.Children.Count)
                {
                    var selectedButton = tabButtonLayout.Children[selectedIndex];
                    if (selectedButton != null)
                    {
                        var oldButton = tabButtonLayout.Children[oldIndex];
                        if (oldButton != null)
                        {
                            oldButton.Selected = false;
                            selectedButton.Selected = true;
                        }
                    }
                }
            }
        }

        public static readonly BindableProperty SelectionColorProperty = BindableProperty.Create(
        propertyName: nameof(SelectionColor),
        returnType: typeof(Color),
        declaringType: typeof(TabButtonLayout),
        defaultValue: Color.Transparent,
        defaultBindingMode:BindingMode.OneWay,
        propertyChanged: OnSelectionColorChanged);

        public Color SelectionColor
        {
            get => (Color)GetValue(SelectionColorProperty);
            set => SetValue(SelectionColorProperty, value);
        }

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
        propertyName: nameof(TextColor),
        returnType: typeof(Color),
        declaringType: typeof(TabButtonLayout),
        defaultValue: Color.Black,
        defaultBindingMode: BindingMode.TwoWay,
        propertyChanged: OnTextColorChanged);
     

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public static readonly BindableProperty TextSizeProperty = BindableProperty.Create(
            propertyName: nameof(TextSize),
            returnType: typeof(float),
            declaringType: typeof(TabButtonLayout),
            defaultValue: 16f,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnTextSizeChanged);

        public float TextSize
        {
            get => (float)GetValue(TextSizeProperty);
            set => SetValue(TextSizeProperty, value);
        }

        public static readonly BindableProperty SelectedTextColorProperty = BindableProperty.Create(
            propertyName: nameof(SelectedTextColor),
            returnType: typeof(Color),
            declaringType: typeof(TabButtonLayout),
            defaultValue: Color.Black,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnSelectedTextColorChanged);

        public Color SelectedTextColor
        {
            get => (Color)GetValue(SelectedTextColorProperty);
            set => SetValue(SelectedTextColorProperty, value);
        }

        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(
            propertyName: nameof(Spacing),
            returnType: typeof(float),
            declaringType: typeof(TabButtonLayout),
            defaultValue: 0f,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnSpacingChanged);

        public float Spacing
        {
            get => (float)GetValue(SpacingProperty);
            set => SetValue(SpacingProperty, value);
        }

        /// <summary>
        /// Pushes the new color to every existing child; buttons added later pick it up in
        /// OnChildAdded.
        /// </summary>
        static void OnSelectionColorChanged(BindableObject bindableObject, object oldValue, object newValue)
        {
            var tabButtonLayout = bindableObject as TabButtonLayout;
            if (tabButtonLayout != null && newValue is Color selectionColor)
            {
                foreach (var tabButton in tabButtonLayout.Children)
                {
                    tabButton.SelectionColor = selectionColor;
                }
            }
        }

        /// <summary>
        /// Same pattern as OnSelectionColorChanged, for the unselected text color.
        /// </summary>
        static void OnTextColorChanged(BindableObject bindableObject, object oldValue, object newValue)
        {
            var tabButtonLayout = bindableObject as TabButtonLayout;
            if (tabButtonLayout != null && newValue is Color textColor)
            {
                foreach (var tabButton in tabButtonLayout.Children)
                {
                    tabButton.TextColor = textColor;
                }
            }
        }

        /// <summary>
        /// Same pattern again, for the text size of every child.
        /// </summary>
        static void OnTextSizeChanged(BindableObject bindableObject, object oldValue, object newValue)
        {
            var tabButtonLayout = bindableObject as TabButtonLayout;
            if (tabButtonLayout != null && newValue is float textSize)
            {
                foreach (var tabButton in tabButtonLayout.Children)
                {
                    tabButton.TextSize = textSize;
                }
            }
        }

        /// <summary>
        /// Same pattern again, for the text color of the selected state.
        /// </summary>
        static void OnSelectedTextColorChanged(BindableObject bindableObject, object oldValue, object newValue)
        {
            var tabButtonLayout = bindableObject as TabButtonLayout;
            if (tabButtonLayout != null && newValue is Color selectedTextColor)
            {
                foreach (var tabButton in tabButtonLayout.Children)
                {
                    tabButton.SelectedTextColor = selectedTextColor;
                }
            }
        }

        /// <summary>
        /// Spacing is not stored on the children; it is only read during measure and layout, so a
        /// change just invalidates the layout.
        /// </summary>
        static void OnSpacingChanged(BindableObject bindableObject, object oldValue, object newValue)
        {
            var tabButtonLayout = bindableObject as TabButtonLayout;
            if (tabButtonLayout != null)
            {
                tabButtonLayout.InvalidateLayout();
            }
        }

        /// <summary>
        /// Copies the layout's current look onto the new button and wires up its tap. The index is
        /// taken as the last position in Children and is fixed in the command parameter at the
        /// moment the button is added.
        /// </summary>
        protected override void OnChildAdded(Element child)
        {
            var button = child as TabButton;
            if (button != null)
            {
                button.SelectionColor = SelectionColor;
                button.TextColor = TextColor;
                button.SelectedTextColor = SelectedTextColor;
                button.TextSize = TextSize;
                var index = Children.Count - 1;
                // A button added at the position equal to SelectedIndex starts out selected, so
                // with the default 0 the first button added is selected.
                button.Selected = index == SelectedIndex;
                var tapRecognizer = new TapGestureRecognizer()
                {
                    Command = new Command<int>(
                        (i) =>
                        {
                            TabButtonSelected(i);
                        }),
                    CommandParameter = index,
                };

                button.GestureRecognizers.Add(tapRecognizer);
            }
            base.OnChildAdded(child);
        }

        protected override void OnChildRemoved(Element child)
        {
            base.OnChildRemoved(child);
        }

        /// <summary>
        /// Positions only the visible children, left to right, starting at 0. When
        /// HorizontalOptions expands, the width minus the gaps is shared equally: width 300, three
        /// visible children and Spacing 10 give (300 - 20) / 3 ≈ 93.3 each, at x 0, 103.3 and
        /// 206.7. Otherwise each child gets its measured width, raised to its MinimumWidthRequest,
        /// plus 5, and starts Spacing after the previous child's right edge.
        /// </summary>
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            List<TabButton> visibleChildren = Children.Where(c => c.IsVisible).ToList();
            int visibleChildCount = visibleChildren.Count();

            // With no visible children there is nothing to place, and returning here keeps the
            // division below from having a zero divisor.
            if (visibleChildCount == 0)
                return;

            double childWidth = (width - ((visibleChildCount - 1) * Spacing)) / visibleChildCount;

            double nextX = 0;

            for (var i = 0; i < visibleChildCount; i++)
            {
                var child = visibleChildren[i];

                if (!child.IsVisible)
                    continue;

                Rectangle bounds;

                if (HorizontalOptions.Expands)
                {
                    bounds = new Rectangle(childWidth * i + Spacing * i, 0, childWidth, height);
                }
                else
                {
                    double x1 = nextX + (i == 0 ? 0 : Spacing);
                    double width1 = child.Measure(childWidth, height).Request.Width;
                    width1 = Math.Max(width1, child.MinimumWidthRequest);
                    bounds = new Rectangle(x1, 0, width1 + 5, height);
                    // Records this child's right edge so the next child starts after it plus
                    // Spacing.
                    nextX = bounds.X + bounds.Width;
                }

                LayoutChildIntoBoundingRegion(visibleChildren[i], bounds);
            }

        }
        /// <summary>
        /// Measures every child, visible or not, offering each an equal share of the width. Height
        /// is the tallest measured or minimum height; width is the sum of each child's larger of
        /// measured and minimum width plus the gaps, so children of 40 and 60 with Spacing 10
        /// request 110.
        /// </summary>
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            int childCount = Children.Count;

            double childWidth = widthConstraint / childCount;
            double heightRequest = 0;
            double widthRequest = 0;

            foreach (var child in Children)
            {
                var childSize = child.Measure(childWidth, heightConstraint);
                heightRequest = Math.Max(heightRequest, childSize.Request.Height);
                heightRequest = Math.Max(heightRequest, child.MinimumHeightRequest);

                widthRequest += Math.Max(childSize.Request.Width, child.MinimumWidthRequest);
            }

            widthRequest += (Spacing * (childCount - 1));

            return new SizeRequest(new Size(widthRequest, heightRequest));
        }

        /// <summary>
        /// Handles a tap: setting SelectedIndex first updates the Selected flags through
        /// OnSelectedIndexChanged, then the tapped button's Command, if any, runs with the button
        /// as its parameter. Indexes past the end are ignored.
        /// </summary>
        void TabButtonSelected(int index)
        {
            if (index < Children.Count)
            {
                SelectedIndex = index;

                var button = Children[index];
                button?.Command?.Execute(button);

            }
        }
    }
}
