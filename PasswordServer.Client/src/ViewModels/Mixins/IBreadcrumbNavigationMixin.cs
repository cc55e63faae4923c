/*
 * Interface mixin that supplies breadcrumb state, plus a default ClearBreadcrumbs that empties the
 * root name and both the visible and the off-screen trails.
 */
using PasswordServer.Client.Helpers;

namespace  PasswordServer.Client.ViewModels.Mixins
{
    public interface IBreadcrumbNavigationMixin
    {
        public string RootName { get; set; }
        public SmartObservableCollection<Breadcrumb> Breadcrumbs { get; }
        public SmartObservableCollection<Breadcrumb> OffscreenBreadcrumbs { get; }

        public void ClearBreadcrumbs()
        {
            this.RootName = string.Empty;
            this.Breadcrumbs.Clear();
            this.OffscreenBreadcrumbs.Clear();
        }
    }
}
