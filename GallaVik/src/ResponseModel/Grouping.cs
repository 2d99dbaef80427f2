/*
 * An observable collection of items labelled with a key. Color returns the same constant for every
 * group.
 */
using System.Collections.ObjectModel;

namespace GallaVik.ResponseModel;

public class Grouping<K, T> : ObservableCollection<T>
{
    public K Key
    {
        get; private set;
    }

    public string Color
    {
        get
        {
            return "red";
        }
    }

    public Grouping(K key, IEnumerable<T> items)
    {
        Key = key;
        foreach (var item in items)
            this.Items.Add(item);
    }

    public Grouping(K key, IEnumerable<T> items, T allItem)
    {
        Key = key;
        // allItem goes first when it isn't null. For example, key A with items x and y and allItem
        // z gives z, x, y. A null items argument makes the foreach throw.
        if (allItem != null)
            this.Items.Add(allItem);

        foreach (var item in items)
            this.Items.Add(item);
    }
}
