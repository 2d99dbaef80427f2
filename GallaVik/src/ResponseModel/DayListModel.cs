/*
 * Holds an observable list of day entries, which the constructor creates empty so items can be
 * added at once.
 */
using System.Collections.ObjectModel;

namespace GallaVik.ResponseModel;

public class DayListModel
{
    public ObservableCollection<dayModel> DayList { get; set; }

    public DayListModel()
    {
        DayList = new ObservableCollection<dayModel>();
    }
}
