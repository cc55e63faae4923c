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
    public class Context<TTarget> : ITypeDescriptorContext, IRootObjectProvider, IAvaloniaXamlIlParentStackProvider,
        IAvaloniaXamlIlEagerParentStackProvider, IProvideValueTarget, IUriContext
    {
        private readonly IServiceProvider? _parent;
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
            BaseUri = new Uri(baseUri);
            AvaloniaNameScope = parent?.GetService(typeof(INameScope)) as INameScope ?? new NameScope();
        }

        public void PushParent(object parent) => _parents.Add(parent);

        public void PopParent() => _parents.RemoveAt(_parents.Count - 1);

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

        public IEnumerable<object> Parents => Enumerable.Reverse(_parents)
            .Concat((_parent?.GetService(typeof(IAvaloniaXamlIlParentStackProvider)) as IAvaloniaXamlIlParentStackProvider)?.Parents ?? []);
        public IReadOnlyList<object> DirectParentsStack => _parents;
        public IAvaloniaXamlIlEagerParentStackProvider? ParentProvider =>
            _parent?.GetService(typeof(IAvaloniaXamlIlParentStackProvider)) as IAvaloniaXamlIlEagerParentStackProvider;

        public object TargetObject => _parents.LastOrDefault()!;
        public object TargetProperty => ProvideTargetProperty!;
        public Uri BaseUri { get; set; }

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
    public static object dga() => new ClrPropertyInfo("Value", o => ((Setter)o).Value, (o, v) => ((Setter)o).Value = v, typeof(object));

    // TemplateBinding.Converter
    public static object dgd() => new ClrPropertyInfo("Converter", o => ((TemplateBinding)o).Converter,
        (o, v) => ((TemplateBinding)o).Converter = (Avalonia.Data.Converters.IValueConverter?)v, typeof(Avalonia.Data.Converters.IValueConverter));

    // Rect.Height
    public static IPropertyInfo dgh() => new ClrPropertyInfo("Height", o => ((Rect)o).Height, null, typeof(double));
}

namespace CompiledAvaloniaXaml
{
    public partial class os
    {
        // The XML namespace providers handed to each context; the styles resolve no type names at run time.
        public class pk { public static readonly object Singleton = new(); }
        public class po { public static readonly object Singleton = new(); }
        public class ps { public static readonly object Singleton = new(); }
        public class pe { public static readonly object Singleton = new(); }
        public class pf { public static readonly object Singleton = new(); }
        public class pm { public static readonly object Singleton = new(); }
        public class ov { public static readonly object Singleton = new(); }

        // The deferred brushes of Colors.axaml: Default (light) theme.
        public class XamlClosure_18 { public static object Build(IServiceProvider _) => Plain(0xFFD3D3D3); } // TextEntryBackgroundBrush
        public class XamlClosure_19 { public static object Build(IServiceProvider _) => Plain(0xFFFFFFFF); } // TextSelectListBackgroundBrush
        public class XamlClosure_20 { public static object Build(IServiceProvider _) => Plain(0xFFDDDDDD); } // BreadcrumbBackgroundBrush
        public class XamlClosure_21 { public static object Build(IServiceProvider _) => Plain(0xFF000000); } // BreadcrumbForegroundBrush
        public class XamlClosure_22 { public static object Build(IServiceProvider _) => Plain(0xFF907AFF); } // SelectionBrush
        public class XamlClosure_23 { public static object Build(IServiceProvider _) => Plain(0xFF74AEFF); } // ButtonBorderBrush
        public class XamlClosure_24 { public static object Build(IServiceProvider _) => Plain(0x89000000); } // MaterialBodyLightBrush
        public class XamlClosure_25 { public static object Build(IServiceProvider _) => Plain(0x6674AEFF); } // HoverHighlightBrush
        public class XamlClosure_26 { public static object Build(IServiceProvider _) => Plain(0xFF907AFF); } // SearchHeaderBrush
        public class XamlClosure_27 { public static object Build(IServiceProvider _) => Plain(0xFF74AEFF); } // BooleanSwitchOffCircleBackgroundBrush
        public class XamlClosure_28 { public static object Build(IServiceProvider _) => Plain(0xFF907AFF); } // BooleanSwitchOnTrackBackgroundBrush
        public class XamlClosure_29 { public static object Build(IServiceProvider _) => Plain(0xFF000000); } // BooleanSwitchOnCircleBackgroundBrush
        public class XamlClosure_30 { public static object Build(IServiceProvider _) => Plain(0x6674AEFF); } // MenuButtonHighlightBackgroundBrush

        // The deferred brushes of Colors.axaml: Dark theme.
        public class XamlClosure_31 { public static object Build(IServiceProvider _) => Plain(0x26FFFFFF); } // TextEntryBackgroundBrush
        public class XamlClosure_32 { public static object Build(IServiceProvider _) => Plain(0xFF2E3F4F); } // TextSelectListBackgroundBrush
        public class XamlClosure_33 { public static object Build(IServiceProvider _) => Plain(0xFF2C3946); } // BreadcrumbBackgroundBrush
        public class XamlClosure_34 { public static object Build(IServiceProvider _) => Plain(0xFFFFFFFF); } // BreadcrumbForegroundBrush
        public class XamlClosure_35 { public static object Build(IServiceProvider _) => Plain(0xFF343D49); } // SelectionBrush
        public class XamlClosure_36 { public static object Build(IServiceProvider _) => Plain(0x666078BA); } // LightSelectionBrush
        public class XamlClosure_37 { public static object Build(IServiceProvider _) => Plain(0xFF9B2735); } // ButtonBorderBrush
        public class XamlClosure_38 { public static object Build(IServiceProvider _) => Plain(0xB3FFFFFF); } // MaterialBodyLightBrush
        public class XamlClosure_39 { public static object Build(IServiceProvider _) => Plain(0x33FFFFFF); } // HoverHighlightBrush
        public class XamlClosure_40 { public static object Build(IServiceProvider _) => Plain(0xFF164D5B); } // SearchHeaderBrush
        public class XamlClosure_41 { public static object Build(IServiceProvider _) => Plain(0xFF31466B); } // BooleanSwitchOffTrackBackgroundBrush
        public class XamlClosure_42 { public static object Build(IServiceProvider _) => Plain(0xFFC7CCD5); } // BooleanSwitchOffCircleBackgroundBrush
        public class XamlClosure_43 { public static object Build(IServiceProvider _) => Plain(0xFF8A2D3C); } // BooleanSwitchOnTrackBackgroundBrush
        public class XamlClosure_44 { public static object Build(IServiceProvider _) => Plain(0xFFCFD3DB); } // BooleanSwitchOnCircleBackgroundBrush
        public class XamlClosure_45 { public static object Build(IServiceProvider _) => Plain(0x33FFFFFF); } // MenuButtonHighlightBackgroundBrush

        private static SolidColorBrush Plain(uint argb) => new(Color.FromUInt32(argb));

        // The AutoCompleteBox.Server text box takes the app's TextBox template.
        private class XamlClosure_46
        {
            public static object Build(IServiceProvider serviceProvider) => XamlClosure_51.Build(serviceProvider);
        }
    }

    public partial class __XamlIlPopulateTrampoline
    {
        // The Button.Link template: the button's content alone, without the button's chrome.
        private class XamlClosure_47
        {
            public static object Build(IServiceProvider serviceProvider)
            {
                var presenter = new ContentPresenter { Name = "PART_ContentPresenter" };
                presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
                (serviceProvider.GetService(typeof(INameScope)) as INameScope)?.Register(presenter.Name, presenter);
                return presenter;
            }
        }
    }
}
