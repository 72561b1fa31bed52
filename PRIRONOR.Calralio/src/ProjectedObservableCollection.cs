/*
 * Keeps an ObservableCollection of projected items aligned index for index with a source
 * collection. The constructor projects every source item through the factory. When the source
 * raises CollectionChanged, each add, remove, replace or move is repeated at the same indexes. Any
 * other action rebuilds the whole list from the sender.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace PRIRONOR.Calralio
{
    /// <summary>
    /// A collection holding one projected item per item of a source collection, made by a factory,
    /// in the source's order. It follows the source while the source notifies its changes.
    /// </summary>
    public class ProjectedObservableCollection<TTarget, TSource> : ObservableCollection<TTarget>
    {
        private readonly Func<object, TTarget> _factory;

        /// <summary>
        /// The factory takes object because the event's item lists are untyped; the constructor
        /// hands it each TSource in turn.
        /// </summary>
        public ProjectedObservableCollection(IEnumerable<TSource> source, Func<object, TTarget> factory)
            : base(source.Select(item => factory(item)).ToList())
        {
            _factory = factory;
            var notifying = source as INotifyCollectionChanged;
            if (notifying != null)
            {
                notifying.CollectionChanged += Source_CollectionChanged;
            }
        }

        private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        Insert(e.NewStartingIndex + i, _factory(e.NewItems[i]));
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    for (int i = 0; i < e.OldItems.Count; i++)
                    {
                        // Each removal shifts later items down, so the same index is removed
                        // repeatedly: removing two items from index 3 takes out original positions
                        // 3 and 4.
                        RemoveAt(e.OldStartingIndex);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        this[e.NewStartingIndex + i] = _factory(e.NewItems[i]);
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    Move(e.OldStartingIndex, e.NewStartingIndex);
                    break;
                default:
                    Clear();
                    // The sender is the source itself, read again in full, for example after a
                    // Reset.
                    foreach (object item in (IEnumerable)sender)
                    {
                        Add(_factory(item));
                    }
                    break;
            }
        }
    }
}
