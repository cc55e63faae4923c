using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace PasswordServer.Client;

/// <summary>
/// An observable collection that takes many items with one Reset notification instead of one per item.
/// </summary>
public class SmartObservableCollection<T> : ObservableCollection<T>
{
    public SmartObservableCollection()
    {
    }

    public SmartObservableCollection(IEnumerable<T> items) : base(items)
    {
    }

    public void AddRange(IEnumerable<T> items)
    {
        foreach (var item in items.ToList())
        {
            Items.Add(item);
        }

        RaiseReset();
    }

    /// <summary>
    /// Replaces every item; the source is copied first, so it may be this collection itself.
    /// </summary>
    public void Reset(IEnumerable<T> items)
    {
        var copy = items.ToList();
        Items.Clear();
        foreach (var item in copy)
        {
            Items.Add(item);
        }

        RaiseReset();
    }

    private void RaiseReset()
    {
        OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Count)));
        OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Item[]"));
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }
}
