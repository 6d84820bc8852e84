/*
 * Holds the venue segments produced by the layout step, together with the number of segments each
 * area contributed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATRA.ObjectModel.Interfaces;

internal class VenueItemCollection : DataObjectBase, IAdaptiveFilterBank, IDataObject, IPlayable
{
  private List<VenueItem> bands = new List<VenueItem> ();
  private List<int> indices = new List<int> ();

  public VenueItemCollection () : base (DataObjectType.Data)
  {
  }

  public IList<VenueItem> Bands
  {
    get { return bands.AsReadOnly (); }
    set
    {
      // The list is copied, and Completed is raised on every assignment, even when nothing
      // changed.
      bands = value.ToList ();
      EventHelper.Raise (Completed);
    }
  }

  public int Count
  {
    get
    {
      // Only active segments are counted, and the result is zero before any list has been set.
      int count = 0;
      if (bands != null)
      {
        foreach (VenueItem item in bands)
        {
          if (item.IsActive)
            count++;
        }
      }
      return count;
    }
  }

  public List<int> Indices
  {
    get { return new List<int> (indices); }
    set
    {
      // The change notification fires only when the counts differ element by element.
      if (!AreEqual (indices, value))
      {
        indices = new List<int> (value);
        OnPropertyChanged ("NumberOfVenueItemsInArea");
      }
    }
  }

  /// <summary>
  /// True when no segment is active.
  /// </summary>
  public bool IsPlaying => Count == 0;

  public event Action Completed;

  private bool AreEqual (List<int> first, List<int> second)
  {
    if (first.Count != second.Count)
      return false;
    for (int i = 0; i < first.Count; i++)
    {
      if (first [i] != second [i])
        return false;
    }
    return true;
  }
}
