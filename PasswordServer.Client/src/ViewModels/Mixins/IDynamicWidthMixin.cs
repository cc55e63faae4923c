/*
 * Default interface methods that fit a view's item width to the window. WireWidthUpdate applies
 * the current width once and calls UpdateWidth again on every size change. UpdateWidth clamps the
 * width between MinWidth and MaxWidth, then picks either a flat edge-to-edge look or a wider,
 * inset card with rounded corners.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;

namespace PasswordServer.Client.ViewModels.Mixins
{
    public interface IDynamicWidthMixin
    {
        public double MinWidth { get; }
        public double MaxWidth { get; }
        public double ItemWidth { get; set; }
        public Thickness SectionMargin { get; set; }
        public Thickness SectionCornerRadius { get; set; }

        public void WireWidthUpdate()
        {
            // Single-view platforms track the main view's bounds, and other platforms use the top
            // level's width. If neither is available, the narrow layout is set once and never
            // updated.
            if (App.Current.ApplicationLifetime is ISingleViewApplicationLifetime singleViewApplicationLifetime)
            {
                if (singleViewApplicationLifetime.MainView != null)
                {
                    UpdateWidth(singleViewApplicationLifetime.MainView.Bounds.Width);
                    singleViewApplicationLifetime.MainView.SizeChanged += (_, _) =>
                        UpdateWidth(singleViewApplicationLifetime.MainView.Bounds.Width);
                    return;
                }
            }
            else if (App.Current.TopLevel != null)
            {
                UpdateWidth(App.Current.TopLevel.Width);
                App.Current.TopLevel.SizeChanged += (_, _) => UpdateWidth(App.Current.TopLevel!.Width);
                return;
            }
            
            ItemWidth = MinWidth;
            SectionMargin = new Thickness(0, 5);
            SectionCornerRadius = new Thickness(0);
        }

        public void UpdateWidth(double width)
        {
            ItemWidth = Math.Clamp(width, MinWidth, MaxWidth);
            // This branch is reached once the width reaches MaxWidth. For example, with MaxWidth
            // 600, a width of 800 clamps to 600; ItemWidth then becomes 620, with 5-unit margins
            // and a corner radius of 10.
            if (ItemWidth == MaxWidth)
            {
                SectionMargin = new Thickness(5, 5);
                ItemWidth += 20;
                SectionCornerRadius = new Thickness(10);
                return;
            }

            SectionMargin = new Thickness(0, 5);
            SectionCornerRadius = new Thickness(0);
        }
    }
}
