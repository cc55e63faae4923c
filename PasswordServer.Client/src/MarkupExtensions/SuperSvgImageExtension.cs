/*
 * Provides XAML SVG images, optionally recoloured to the theme's ForegroundColor, and caches them
 * in a static dictionary. ProvideValue works out the colour and calls CreateImage, which loads the
 * SVG from assets, rewrites the white fill and passes the result to CreateSvgImage. CreateSvgImage
 * binds the target control's CSS properties and stores the image in the cache. When the target is
 * an Image, a theme change rebuilds its source with the new colour.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Styling;
using Avalonia.Svg.Skia;
using System;
using System.Collections.Generic;
using System.IO;

namespace PasswordServer.Client.MarkupExtensions;

public class SuperSvgImageExtension : SvgImageExtension
{
    /// <summary>
    /// Keyed by path and colour, so a request for another colour, as after a theme change, gets
    /// its own image.
    /// </summary>
    private static Dictionary<string, IImage> _imageCache = new(); //cache generated images for use isn ui controls that may inquire about image multiple times during its live
    public SuperSvgImageExtension(string path) : base(path)
    {
    }

    /// <summary>
    /// When false, no colour is looked up and the SVG keeps its white fill.
    /// </summary>
    public bool UseThemeForeground { get; set; }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        var path = Path;
        var context = (IUriContext)serviceProvider.GetService(typeof(IUriContext));
        var baseUri = context.BaseUri;
        var provider = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
        var targetControl = provider.TargetObject as Control;
        if (targetControl is Image imgc)
        {
            // This handler is attached on every ProvideValue call for an Image. It recolours only
            // while UseThemeForeground is set, reading ForegroundColor from the control's own
            // theme variant.
            imgc.ActualThemeVariantChanged += (sender, _) =>
            {
                if (UseThemeForeground)
                {
                    if (sender is Image imgs)
                    {
                        var color = App.Current.FindResource(((StyledElement)sender).ActualThemeVariant, "ForegroundColor") as Color?;
                        imgc.Source = CreateImage(path, baseUri, targetControl, color.HasValue ? color.ToString() : null);
                    }
                }
            };
        }
        Color? color2 = null;
        if (UseThemeForeground)
        {
            color2 = App.Current.FindResource(App.Current.ActualThemeVariant, "ForegroundColor") as Color?;
        }
        // The first image uses the application-wide theme variant, not the control's.
        var img = CreateImage(path, baseUri, targetControl, color2.HasValue ? color2.ToString() : null);

        // Bindings that are not Avalonia properties, and properties typed as IImage, receive the
        // image itself; any other property gets it wrapped in a new Image control.
        if (!(provider.TargetProperty is AvaloniaProperty targetProperty))
        {
            return img;
        }

        if (targetProperty.PropertyType == typeof(IImage))
        {
            return img;
        }
        return new Image { Source = img };
    }

    private static IImage CreateImage(string path, Uri baseUri, Control targetControl, string color)
    {
        // The key is path plus colour text, so a null colour looks up the bare path.
        if (_imageCache.TryGetValue(path + color, out var cachedImage))
        {
            return cachedImage;
        }
        if (targetControl is not null)
        {
            using var reader = new StreamReader(AssetLoader.Open(new Uri(baseUri, path)));
            string svg = reader.ReadToEnd();
            try
            {
                // Only the first .st0 style block is edited: end points just past its closing
                // brace.
                var start = svg.IndexOf(".st0{", StringComparison.Ordinal);
                var end = svg.IndexOf("}", start, StringComparison.Ordinal) + 1;
                if (start == -1 || end == -1)
                {
                    return CreateSvgImage(path + color, SvgSource.Load(path, baseUri), targetControl);
                }
                if (color == "")
                {
                    color = null;
                }
                // Inside that block, only fill:#FFFFFF; is replaced, with the colour or white
                // again when there is none.
                svg = svg[..start] + svg[start..end].Replace("fill:#FFFFFF;", "fill:" + (color ?? "#FFFFFF") + ";") + svg[end..];
            }
            catch (Exception) //if we fail to parse it in any way, use old regex method
            {
                // Any failure while slicing the style block falls back to replacing fill="#fff"
                // attributes across the whole document.
                svg = svg.Replace("fill=\"#fff\"", "fill=\"" + (color ?? "#FFFFFF") + "\"");
            }
            var source = SvgSource.LoadFromSvg(svg);
            return CreateSvgImage(path + color, source, targetControl);
        }

        // Without a target control the SVG is loaded as-is with no recolouring.
        return CreateSvgImage(path, SvgSource.Load(path, baseUri), targetControl);
    }

    private static SvgImage CreateSvgImage(string path, SvgSource source, Control targetControl)
    {
        var image = new SvgImage()
        {
            Source = source
        };
        // Images without a target are returned before caching, so they are never added to the
        // cache.
        if (targetControl is null)
        {
            return image;
        }
        // The image follows the target control's Svg CSS properties through these bindings.
        var _cssBinding = targetControl.GetObservable(Avalonia.Svg.Skia.Svg.CssProperty).ToBinding();
        var _currentCssBinding = targetControl.GetObservable(Avalonia.Svg.Skia.Svg.CurrentCssProperty).ToBinding();

        image.Bind(SvgImage.CssProperty, _cssBinding);
        image.Bind(SvgImage.CurrentCssProperty, _currentCssBinding);

        // TryAdd keeps the first image stored under a key.
        _imageCache.TryAdd(path, image);

        return image;
    }

    public static Image FromSvg(string path, params string[] classes)
    {
        // Because there is no target control, this returns a fresh, uncoloured image on each call.
        var img = CreateImage(path, new Uri("avares://PasswordServer.Client/"), null, null);
        var cpnt = new Image { Source = img };
        cpnt.Classes.AddRange(classes);
        return cpnt;
    }
}
