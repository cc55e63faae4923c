/*
 * Builds a breadcrumb bar in code: a 30-pixel-high three-column grid holding an overflow button
 * for offscreen crumbs, a link for the root, and a row of crumb links. Each part comes from a
 * factory method that copies the current property values into plain control properties rather than
 * binding to them. For that reason the static constructor's change handlers rebuild a part
 * whenever one of its inputs is replaced: they find the old child by its Name and swap in a new
 * one. Crumbs whose IsLink is true run NavigateCommand with their FolderId, and the root link runs
 * TopCommand.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Helpers;
using PasswordServer.Client.Views;
using System.Linq;
using System.Windows.Input;

namespace PasswordServer.Client.Controls
{
    /// <summary>
    /// A Border that hosts the bar. The styled properties below are its inputs, and a new value for
    /// any of them rebuilds the affected grid children rather than updating them in place.
    /// </summary>
    public class BreadcrumbList : Border
    {
        public static readonly StyledProperty<string> RootNameProperty = AvaloniaProperty.Register<BreadcrumbList, string>(nameof(RootName), defaultValue: string.Empty);

        /// <summary>
        /// The default collection is created once, when the static field is initialized, so every
        /// BreadcrumbList left at its default shares that one instance. Because the collection is
        /// observable, adding or removing crumbs updates the display through ItemsSource. Only
        /// assigning a different collection fires the change handler that rebuilds the list.
        /// </summary>
        public static readonly StyledProperty<SmartObservableCollection<Breadcrumb>?> BreadcrumbsProperty = AvaloniaProperty.Register<BreadcrumbList, SmartObservableCollection<Breadcrumb>?>(nameof(Breadcrumbs), defaultValue: new SmartObservableCollection<Breadcrumb>() { });

        public static readonly StyledProperty<SmartObservableCollection<Breadcrumb>?> OffscreenBreadcrumbsProperty = AvaloniaProperty.Register<BreadcrumbList, SmartObservableCollection<Breadcrumb>?>(nameof(OffscreenBreadcrumbs), defaultValue: new SmartObservableCollection<Breadcrumb>() { });

        public static readonly StyledProperty<ICommand?> NavigateCommandProperty = AvaloniaProperty.Register<BreadcrumbList, ICommand?>(nameof(NavigateCommand));

        public static readonly StyledProperty<ICommand?> TopCommandProperty = AvaloniaProperty.Register<BreadcrumbList, ICommand?>(nameof(TopCommand));

        /// <summary>
        /// Column 0 holds the overflow button, column 1 the root link, and column 2 the crumb list,
        /// which takes the remaining width. Children are placed by their Grid.Column value, so a
        /// rebuilt child appended at the end of Children still lands in its own column.
        /// </summary>
        private Grid _topLevel = new Grid() { ColumnDefinitions = ColumnDefinitions.Parse("auto,auto,*") };

        public string RootName { get => GetValue(RootNameProperty); set => SetValue(RootNameProperty, value); }

        public SmartObservableCollection<Breadcrumb>? Breadcrumbs { get => GetValue(BreadcrumbsProperty); set => SetValue(BreadcrumbsProperty, value); }

        public SmartObservableCollection<Breadcrumb>? OffscreenBreadcrumbs { get => GetValue(OffscreenBreadcrumbsProperty); set => SetValue(OffscreenBreadcrumbsProperty, value); }

        public ICommand? NavigateCommand { get => GetValue(NavigateCommandProperty); set => SetValue(NavigateCommandProperty, value); }

        public ICommand? TopCommand { get => GetValue(TopCommandProperty); set => SetValue(TopCommandProperty, value); }

        /// <summary>
        /// Builds all three parts once, from the property values present at construction time,
        /// which are still the defaults (empty root name, null commands). Later assignments are
        /// picked up by the change handlers.
        /// </summary>
        public BreadcrumbList()
        {
            var container = new DockPanel()
            {
                Height = 30,
                Children = {
                    _topLevel,
                }
            };

            // The arguments are grid columns, not child indices. The Name each factory gives its
            // control is what the change handlers search for when replacing it.
            _topLevel.Children.Add(CreateSublistButton(0));
            _topLevel.Children.Add(CreateRootLink(1));
            _topLevel.Children.Add(CreateLinkList(2));

            Child = container;
        }

        /// <summary>
        /// Registers one handler per property for the whole class. Each handler builds the
        /// replacement first, removes the existing child with the matching Name if there is one,
        /// then adds the replacement.
        /// </summary>
        static BreadcrumbList()
        {
            // The overflow flyout captures OffscreenBreadcrumbs as its ItemsSource when it is
            // built, so a new collection needs a new button.
            OffscreenBreadcrumbsProperty.Changed.AddClassHandler<BreadcrumbList>((sender, args) =>
            {
                var button = sender.CreateSublistButton(0);
                var old = sender._topLevel.Children.FirstOrDefault(x => x.Name == "OffscreenListButton");

                if (old is not null)
                    sender._topLevel.Children.Remove(old);

                sender._topLevel.Children.Add(button);
            });

            RootNameProperty.Changed.AddClassHandler<BreadcrumbList>((sender, args) =>
            {
                var title = sender.CreateRootLink(1);
                var old = sender._topLevel.Children.FirstOrDefault(x => x.Name == "RootLink");

                if (old is not null)
                    sender._topLevel.Children.Remove(old);

                sender._topLevel.Children.Add(title);
            });

            // Only replacing the Breadcrumbs collection lands here; changes inside the same
            // collection are tracked by the existing ItemsControl.
            BreadcrumbsProperty.Changed.AddClassHandler<BreadcrumbList>((sender, args) =>
            {
                var list = sender.CreateLinkList(2);
                var old = sender._topLevel.Children.FirstOrDefault(x => x.Name == "BreadcrumbListDisplay");

                if (old is not null)
                    sender._topLevel.Children.Remove(old);

                sender._topLevel.Children.Add(list);
            });

            // NavigateCommand is copied into the buttons of both the overflow flyout and the crumb
            // list, so both parts are rebuilt here.
            NavigateCommandProperty.Changed.AddClassHandler<BreadcrumbList>((sender, args) =>
            {
                var button = sender.CreateSublistButton(0);
                var list = sender.CreateLinkList(2);

                var oldButton = sender._topLevel.Children.FirstOrDefault(x => x.Name == "OffscreenListButton");
                if (oldButton is not null)
                    sender._topLevel.Children.Remove(oldButton);

                var oldList = sender._topLevel.Children.FirstOrDefault(x => x.Name == "BreadcrumbListDisplay");
                if (oldList is not null)
                    sender._topLevel.Children.Remove(oldList);

                sender._topLevel.Children.Add(button);
                sender._topLevel.Children.Add(list);
            });

            // TopCommand and RootName both feed the root link, so this handler and the RootName
            // handler rebuild the same part.
            TopCommandProperty.Changed.AddClassHandler<BreadcrumbList>((sender, args) =>
            {
                var title = sender.CreateRootLink(1);
                var old = sender._topLevel.Children.FirstOrDefault(x => x.Name == "RootLink");

                if (old is not null)
                    sender._topLevel.Children.Remove(old);

                sender._topLevel.Children.Add(title);
            });
        }

        private Button CreateSublistButton(int gridIndex)
        {
            // The overflow button shows » and opens a flyout of crumbs. Its visibility is bound to
            // the OffscreenBreadcrumbs.Count path. That binding has no explicit source, so it
            // resolves against the button's DataContext, not this control.
            return new Button()
            {
                Name = "OffscreenListButton",
                Padding = Thickness.Parse("10,0"),
                [!IsVisibleProperty] = new Binding($"{nameof(OffscreenBreadcrumbs)}.{nameof(OffscreenBreadcrumbs.Count)}"),
                [Grid.ColumnProperty] = gridIndex,
                Classes = { "Flat" },
                Content = new TextBlock() { VerticalAlignment = VerticalAlignment.Center, Padding = Thickness.Parse("0"), Margin = Thickness.Parse("0"), Text = "»", Classes = { "Monospaced" } },
                Flyout = CreateSublistButtonFlyout(),
            };
        }

        private Flyout CreateSublistButtonFlyout()
        {
            // The flyout closes once the pointer moves away from it. It opens below the button,
            // aligned to the button's left edge and shifted 10 pixels right.
            var flyout = new Flyout()
            {
                ShowMode = FlyoutShowMode.TransientWithDismissOnPointerMoveAway,
                Placement = PlacementMode.BottomEdgeAlignedLeft,
                HorizontalOffset = 10,
                Content = new Border()
                {
                    Classes = { "Flyout" },
                    Child = new StackPanel()
                    {
                        Orientation = Orientation.Vertical,
                        Classes = { "Flyout" },
                        Children = {
                            new ItemsControl()
                            {
                                // ItemsSource and each item's Command take the values of
                                // OffscreenBreadcrumbs and NavigateCommand at the moment the
                                // flyout is built. Each crumb becomes a full-width flat button
                                // whose visibility follows IsLink, so crumbs with IsLink false do
                                // not appear in the flyout at all. The button's command parameter
                                // is the crumb's FolderId.
                                Classes = { "NoInternalMargin" },
                                ItemsSource = OffscreenBreadcrumbs,
                                ItemsPanel = new FuncTemplate<Panel?>(() => new StackPanel() { Margin = Thickness.Parse("0"), Orientation = Orientation.Vertical}),
                                ItemTemplate = new FuncDataTemplate(typeof(Breadcrumb), (o, scope) => new Button()
                                {
                                    DataContext = o as Breadcrumb,
                                    Margin = Thickness.Parse("0"),
                                    Padding = Thickness.Parse("10"),
                                    HorizontalAlignment = HorizontalAlignment.Stretch,
                                    HorizontalContentAlignment = HorizontalAlignment.Left,
                                    Command = NavigateCommand,
                                    [!IsVisibleProperty] = new Binding($"{nameof(Breadcrumb.IsLink)}"),
                                    [!Button.CommandParameterProperty] = new Binding($"{nameof(Breadcrumb.FolderId)}"),
                                    Classes = { "Flat" },
                                    Content = new Grid()
                                    {
                                        ColumnDefinitions = ColumnDefinitions.Parse("*"),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        Children = {
                                            new TextBlock()
                                            {
                                                // Text is bound to the crumb's Text through the
                                                // DataContext set on the enclosing button.
                                                Margin = Thickness.Parse("0"),
                                                Padding = Thickness.Parse("0"),
                                                VerticalAlignment = VerticalAlignment.Center,
                                                HorizontalAlignment = HorizontalAlignment.Left,
                                                [!TextBlock.TextProperty] = new Binding($"{nameof(Breadcrumb.Text)}"),
                                                Classes = { "Monospaced" }
                                            },
                                        }
                                    }
                                })
                            },
                        }
                    }
                },
            };

            return flyout;
        }

        /// <summary>
        /// Builds the root link in column gridIndex from the current RootName and TopCommand. Both
        /// are copied as values, not bound, so changing either requires a rebuild.
        /// </summary>
        private StackPanel CreateRootLink(int gridIndex)
        {
            return new StackPanel()
            {
                Name = "RootLink",
                VerticalAlignment = VerticalAlignment.Center,
                [Grid.ColumnProperty] = gridIndex,
                Children = {
                    new Button()
                    {
                        Padding = Thickness.Parse("0"),
                        Margin = Thickness.Parse("0,0,10,0"),
                        Command = TopCommand,
                        Classes = { "Link" },
                        Content = new DockPanel()
                        {
                            Children =
                            {
                                new TextBlock()
                                {
                                    // RootName is assigned once here. The foreground, by contrast,
                                    // uses a dynamic resource, so a change to
                                    // BreadcrumbForegroundBrush recolors the text without a
                                    // rebuild.
                                    Text = RootName,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    Padding = Thickness.Parse("0"),
                                    Margin = Thickness.Parse("0"),
                                    [!TextBlock.ForegroundProperty] = new DynamicResourceExtension("BreadcrumbForegroundBrush"),
                                    Classes = { "Monospaced" }
                                },
                            },
                        }
                    }
                },
            };
        }

        private ItemsControl CreateLinkList(int gridIndex)
        {
            // Items are laid out in a horizontal stack panel with right-to-left flow, so the first
            // crumb in Breadcrumbs is placed rightmost. For example, a collection [c, b, a] reads
            // a b c from left to right. ItemsSource and NavigateCommand are captured when this
            // control is built.
            return new ItemsControl()
            {
                Name = "BreadcrumbListDisplay",
                Margin = Thickness.Parse("0"),
                ItemsSource = Breadcrumbs,
                [Grid.ColumnProperty] = gridIndex,
                Classes = { "NoInternalMargin" },
                ItemsPanel = new FuncTemplate<Panel?>(() => new StackPanel()
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Orientation = Orientation.Horizontal,
                    FlowDirection = FlowDirection.RightToLeft,
                }),
                ItemTemplate = new FuncDataTemplate(typeof(Breadcrumb), (o, scope) =>
                        new StackPanel()
                        {
                            DataContext = o as Breadcrumb,
                            VerticalAlignment = VerticalAlignment.Center,
                            Children = {
                                new TextBlock()
                                {
                                    // Each crumb renders as either plain text or a link button,
                                    // never both. The text shows when IsLink is false (the binding
                                    // negates it with !), and the button shows when IsLink is
                                    // true.
                                    Margin = Thickness.Parse("0,0,10,0"),
                                    Padding = Thickness.Parse("0"),
                                    VerticalAlignment = VerticalAlignment.Center,
                                    [!IsVisibleProperty] = new Binding($"!{nameof(Breadcrumb.IsLink)}"),
                                    [!TextBlock.TextProperty] = new Binding($"{nameof(Breadcrumb.Text)}"),
                                    Classes = { "Monospaced" }
                                },
                                new Button()
                                {
                                    Margin = Thickness.Parse("0,0,10,0"),
                                    Padding = Thickness.Parse("0"),
                                    Command = NavigateCommand,
                                    Classes = { "Link" },
                                    [!IsVisibleProperty] = new Binding($"{nameof(Breadcrumb.IsLink)}"),
                                    [!Button.CommandParameterProperty] = new Binding($"{nameof(Breadcrumb.FolderId)}"),
                                    Content = new DockPanel()
                                    {
                                        Children =
                                        {
                                            new TextBlock()
                                            {
                                                // Link text uses the same dynamic
                                                // BreadcrumbForegroundBrush as the root link. The
                                                // plain-text alternative above sets no foreground of
                                                // its own.
                                                Margin = Thickness.Parse("0"),
                                                Padding = Thickness.Parse("0"),
                                                VerticalAlignment = VerticalAlignment.Center,
                                                [!TextBlock.ForegroundProperty] = new DynamicResourceExtension("BreadcrumbForegroundBrush"),
                                                [!TextBlock.TextProperty] = new Binding($"{nameof(Breadcrumb.Text)}"),
                                                Classes = { "Monospaced" }
                                            }
                                        }
                                    }
                                }
                            },
                        }
                    )
            };
        }
    }
}
