#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Data;
using Avalonia.Data.Core;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Styling;

/// <summary>
/// The XAML compiler's per-assembly runtime context, which the compiled styles in CompiledAvaloniaXaml
/// build on: it answers the services markup extensions and deferred templates ask for (root object,
/// parent stack, target, base URI, name scope).
/// </summary>
public static class XamlIlContext
{
    /// <summary>
    /// Each instance serves one build. A request is answered from this context first, then from the
    /// static providers, then from the outer provider, so inner values shadow outer ones.
    /// </summary>
    public class Context<TTarget> : ITypeDescriptorContext, IRootObjectProvider, IAvaloniaXamlIlParentStackProvider,
        IAvaloniaXamlIlEagerParentStackProvider, IProvideValueTarget, IUriContext
    {
        /// <summary>
        /// Null at the outermost level. Lookups that fall through then end in null, and Parents
        /// adds nothing from outside.
        /// </summary>
        private readonly IServiceProvider? _parent;
        /// <summary>
        /// Searched in array order; the first provider that is an instance of the requested type
        /// wins.
        /// </summary>
        private readonly object[] _staticProviders;
        private readonly List<object> _parents = new();

        public TTarget RootObject = default!;
        public object IntermediateRoot = default!;
        public object? ProvideTargetProperty;
        public INameScope AvaloniaNameScope;

        public Context(IServiceProvider? parent, object[] staticProviders, string baseUri)
        {
            _parent = parent;
            _staticProviders = staticProviders;
            // Uri(string) accepts only an absolute URI. A relative or malformed baseUri throws
            // UriFormatException, and null throws ArgumentNullException.
            BaseUri = new Uri(baseUri);
            // Names registered here land in the enclosing scope when the outer provider offers
            // one; a new NameScope is made only when it has none.
            AvaloniaNameScope = parent?.GetService(typeof(INameScope)) as INameScope ?? new NameScope();
        }

        /// <summary>
        /// PushParent and PopParent must be paired in nesting order; the last object pushed is the
        /// TargetObject.
        /// </summary>
        public void PushParent(object parent) => _parents.Add(parent);

        /// <summary>
        /// Popping an empty stack throws ArgumentOutOfRangeException, since RemoveAt gets -1.
        /// </summary>
        public void PopParent() => _parents.RemoveAt(_parents.Count - 1);

        /// <summary>
        /// INameScope is answered before the interface check. typeof(object) is kept out of that
        /// check because every object matches it, which would hand back the context itself.
        /// </summary>
        public object? GetService(Type serviceType)
        {
            if (serviceType == typeof(INameScope))
                return AvaloniaNameScope;
            if (serviceType != typeof(object) && serviceType.IsInstanceOfType(this))
                return this;
            return _staticProviders.FirstOrDefault(serviceType.IsInstanceOfType) ?? _parent?.GetService(serviceType);
        }

        object IRootObjectProvider.RootObject => RootObject!;
        object IRootObjectProvider.IntermediateRootObject => IntermediateRoot;

        /// <summary>
        /// Innermost first: after pushing A then B this yields B, A, then the outer provider's
        /// parents.
        /// </summary>
        public IEnumerable<object> Parents => Enumerable.Reverse(_parents)
            .Concat((_parent?.GetService(typeof(IAvaloniaXamlIlParentStackProvider)) as IAvaloniaXamlIlParentStackProvider)?.Parents ?? []);
        /// <summary>
        /// In push order, and only this context's own parents, unlike Parents.
        /// </summary>
        public IReadOnlyList<object> DirectParentsStack => _parents;
        /// <summary>
        /// Null when there is no outer provider or its parent stack provider is not the eager kind.
        /// </summary>
        public IAvaloniaXamlIlEagerParentStackProvider? ParentProvider =>
            _parent?.GetService(typeof(IAvaloniaXamlIlParentStackProvider)) as IAvaloniaXamlIlEagerParentStackProvider;

        /// <summary>
        /// Null when nothing has been pushed; the null-forgiving operator only silences the
        /// warning.
        /// </summary>
        public object TargetObject => _parents.LastOrDefault()!;
        /// <summary>
        /// Null until ProvideTargetProperty has been assigned.
        /// </summary>
        public object TargetProperty => ProvideTargetProperty!;
        public Uri BaseUri { get; set; }

        /// <summary>
        /// These ITypeDescriptorContext members describe no component: no container, instance or
        /// descriptor. OnComponentChanging reports that a change may not proceed.
        /// </summary>
        public IContainer? Container => null;
        public object? Instance => null;
        public PropertyDescriptor? PropertyDescriptor => null;
        public bool OnComponentChanging() => false;
        public void OnComponentChanged() { }
    }
}

/// <summary>The property descriptors the compiled styles hand to markup extensions as their target property.</summary>
public static class XamlIlHelpers
{
    // Setter.Value
    public static object SetterValuePropertyInfo() => new ClrPropertyInfo("Value", o => ((Setter)o).Value, (o, v) => ((Setter)o).Value = v, typeof(object));

    // TemplateBinding.Converter
    public static object TemplateBindingConverterPropertyInfo() => new ClrPropertyInfo("Converter", o => ((TemplateBinding)o).Converter,
        (o, v) => ((TemplateBinding)o).Converter = (Avalonia.Data.Converters.IValueConverter?)v, typeof(Avalonia.Data.Converters.IValueConverter));

    // Rect.Height
    public static IPropertyInfo RectHeightPropertyInfo() => new ClrPropertyInfo("Height", o => ((Rect)o).Height, null, typeof(double));
}

namespace CompiledAvaloniaXaml
{
    public partial class CompiledStyles
    {
        // The XML namespace providers handed to each context; the styles resolve no type names at run time.
        public class PanelNamespaceInfo { public static readonly object Singleton = new(); }
        public class ProgressBarNamespaceInfo { public static readonly object Singleton = new(); }
        public class TextBoxNamespaceInfo { public static readonly object Singleton = new(); }
        public class GridNamespaceInfo { public static readonly object Singleton = new(); }
        public class ImageNamespaceInfo { public static readonly object Singleton = new(); }
        public class PrisavoControlStylesNamespaceInfo { public static readonly object Singleton = new(); }
        public class ColorsNamespaceInfo { public static readonly object Singleton = new(); }

        // The deferred brushes of Colors.axaml: Default (light) theme.
        public class DefaultTextEntryBackgroundBrush { public static object Build(IServiceProvider _) => Plain(0xFFD3D3D3); }
        public class DefaultTextSelectListBackgroundBrush { public static object Build(IServiceProvider _) => Plain(0xFFFFFFFF); }
        public class DefaultBreadcrumbBackgroundBrush { public static object Build(IServiceProvider _) => Plain(0xFFDDDDDD); }
        public class DefaultBreadcrumbForegroundBrush { public static object Build(IServiceProvider _) => Plain(0xFF000000); }
        public class DefaultSelectionBrush { public static object Build(IServiceProvider _) => Plain(0xFF907AFF); }
        public class DefaultButtonBorderBrush { public static object Build(IServiceProvider _) => Plain(0xFF74AEFF); }
        public class DefaultMaterialBodyLightBrush { public static object Build(IServiceProvider _) => Plain(0x89000000); }
        public class DefaultHoverHighlightBrush { public static object Build(IServiceProvider _) => Plain(0x6674AEFF); }
        public class DefaultSearchHeaderBrush { public static object Build(IServiceProvider _) => Plain(0xFF907AFF); }
        public class DefaultBooleanSwitchOffCircleBackgroundBrush { public static object Build(IServiceProvider _) => Plain(0xFF74AEFF); }
        public class DefaultBooleanSwitchOnTrackBackgroundBrush { public static object Build(IServiceProvider _) => Plain(0xFF907AFF); }
        public class DefaultBooleanSwitchOnCircleBackgroundBrush { public static object Build(IServiceProvider _) => Plain(0xFF000000); }
        public class DefaultMenuButtonHighlightBackgroundBrush { public static object Build(IServiceProvider _) => Plain(0x6674AEFF); }

        // The deferred brushes of Colors.axaml: Dark theme.
        public class DarkTextEntryBackgroundBrush { public static object Build(IServiceProvider _) => Plain(0x26FFFFFF); }
        public class DarkTextSelectListBackgroundBrush { public static object Build(IServiceProvider _) => Plain(0xFF2E3F4F); }
        public class DarkBreadcrumbBackgroundBrush { public static object Build(IServiceProvider _) => Plain(0xFF2C3946); }
        public class DarkBreadcrumbForegroundBrush { public static object Build(IServiceProvider _) => Plain(0xFFFFFFFF); }
        public class DarkSelectionBrush { public static object Build(IServiceProvider _) => Plain(0xFF343D49); }
        public class DarkLightSelectionBrush { public static object Build(IServiceProvider _) => Plain(0x666078BA); }
        public class DarkButtonBorderBrush { public static object Build(IServiceProvider _) => Plain(0xFF9B2735); }
        public class DarkMaterialBodyLightBrush { public static object Build(IServiceProvider _) => Plain(0xB3FFFFFF); }
        public class DarkHoverHighlightBrush { public static object Build(IServiceProvider _) => Plain(0x33FFFFFF); }
        public class DarkSearchHeaderBrush { public static object Build(IServiceProvider _) => Plain(0xFF164D5B); }
        public class DarkBooleanSwitchOffTrackBackgroundBrush { public static object Build(IServiceProvider _) => Plain(0xFF31466B); }
        public class DarkBooleanSwitchOffCircleBackgroundBrush { public static object Build(IServiceProvider _) => Plain(0xFFC7CCD5); }
        public class DarkBooleanSwitchOnTrackBackgroundBrush { public static object Build(IServiceProvider _) => Plain(0xFF8A2D3C); }
        public class DarkBooleanSwitchOnCircleBackgroundBrush { public static object Build(IServiceProvider _) => Plain(0xFFCFD3DB); }
        public class DarkMenuButtonHighlightBackgroundBrush { public static object Build(IServiceProvider _) => Plain(0x33FFFFFF); }

        /// <summary>
        /// Each call makes a new brush, so no two Build results share an instance. The top byte is
        /// alpha: 0x66 is 102 of 255, about 40% opaque, so 0x6674AEFF is translucent and 0xFF
        /// values are opaque.
        /// </summary>
        private static SolidColorBrush Plain(uint argb) => new(Color.FromUInt32(argb));

        // The AutoCompleteBox.Server text box takes the app's TextBox template.
        private class ServerTextBoxTemplate
        {
            public static object Build(IServiceProvider serviceProvider) => TextBoxTemplate.Build(serviceProvider);
        }
    }

    public partial class ButtonStyles
    {
        // The Button.Link template: the button's content alone, without the button's chrome.
        private class LinkTemplate
        {
            public static object Build(IServiceProvider serviceProvider)
            {
                // When the provider offers no INameScope, the null-conditional call below skips
                // registering the presenter rather than throwing.
                var presenter = new ContentPresenter { Name = "PART_ContentPresenter" };
                // Content follows the templated Button's Content, so changing the button's content
                // updates the link.
                presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
                (serviceProvider.GetService(typeof(INameScope)) as INameScope)?.Register(presenter.Name, presenter);
                return presenter;
            }
        }
    }
}
