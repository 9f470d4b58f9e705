using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.FenleVel
{
  /// <summary>
  /// Contains information about the <see cref="C1Hyperlink"/> object (see also <see cref="LinkTarget"/>).
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public class C1HyperlinkInfo
  {
    #region  ** fields

    string _statusText;
    C1HyperlinkStateEnum _state;
    object _userData;
    C1Hyperlink _hyperlink;
    C1LinkTarget _linkTarget;
    /// <summary>
    /// One hyperlink may cover several regions, possibly across pages.
    /// </summary>
    AreaCollection _areas = new AreaCollection();
    #endregion//** fields

    #region object model
    
    /// <summary>
    /// Provides a collection of <see cref="Area"/>.
    /// </summary>
    public class AreaCollection : CollectionBase
    {
      /// <summary>
      /// Adds an <see cref="Area"/> to the <see cref="AreaCollection"/>.
      /// </summary>
      /// <param name="area">
      /// The area to add.
      /// </param>
      /// <returns>
      /// The zero-based index of the item in the collection.
      /// </returns>
      public int Add(Area area)
      {
        return InnerList.Add(area);
      }

      /// <summary>
      /// Gets the <see cref="Area"/> stored at a specified index.
      /// </summary>
      public Area this[int index]
      {
        get { return (Area)InnerList[index]; }
      }
    }

    /// <summary>
    /// Contains information about the <see cref="C1Hyperlink"/> area.
    /// </summary>
    public class Area : IDisposable
    {
      int _pageIndex;
      Region _region;

      /// <summary>
      /// Initializes a new instance of the <see cref="Area"/> class.
      /// </summary>
      /// <param name="pageIndex">Page index.</param>
      /// <param name="region">Area as region.</param>
      public Area(int pageIndex, Region region)
      {
        // The area takes ownership of the region and disposes it.
        _pageIndex = pageIndex;
        _region = region;
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="Area"/> class.
      /// </summary>
      /// <param name="pageIndex">Page index.</param>
      /// <param name="rect">Area as a rectangle.</param>
      public Area(int pageIndex, RectangleD rect)
        : this(pageIndex, new Region(rect.ToRectangleF()))
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="Area"/> class.
      /// </summary>
      /// <param name="pageIndex">Page index.</param>
      /// <param name="rect">Area as a rectangle.</param>
      public Area(int pageIndex, Rectangle rect)
        : this(pageIndex, new Region(rect))
      {
      }

      /// <summary>
      /// <see cref="Area"/> destructor.
      /// </summary>
      ~Area()
      {
        Dispose();
      }

      #region ** IDisposable implemetation
      /// <summary>
      /// Releases resources.
      /// </summary>
      public void Dispose()
      {
        // Safe to call twice; Region is null after the first call.
        if (_region != null)
        {
          _region.Dispose();
          _region = null;
        }
      }
      #endregion//** IDisposable implemetation

      #region ** object model

      /// <summary>
      /// Gets <see cref="Region"/> class that defines an area.
      /// </summary>
      public Region Region
      {
        get { return _region; }
      }

      /// <summary>
      /// Gets a zero-based page index where an area is located.
      /// </summary>
      public int PageIndex
      {
        get { return _pageIndex; }
        set { _pageIndex = value; }
      }
      #endregion//** object model
    }

    #endregion//object model

    #region ** initializing

    /// <summary>
    /// Initializes a new instance of the <see cref="C1HyperlinkInfo"/> class.
    /// </summary>
    /// <param name="hyperlink">Hyperlink to be encapsulated.</param>
    /// <param name="linkTarget">Hyperlink target.</param>
    public C1HyperlinkInfo(C1Hyperlink hyperlink, C1LinkTarget linkTarget)
    {
      // Status text is copied once and not refreshed from the hyperlink later.
      _statusText = hyperlink.StatusText;
      _state = hyperlink.State;
      _userData = hyperlink.UserData;
      _hyperlink = hyperlink;
      _linkTarget = linkTarget;
    }

    #endregion//initializing

    #region ** object model

    /// <summary>
    /// Gets <see cref="C1Hyperlink"/>.
    /// </summary>
    public C1Hyperlink Hyperlink
    {
      get { return _hyperlink; }
      set { _hyperlink = value; }
    }

    /// <summary>
    /// Gets <see cref="C1LinkTarget"/>.
    /// </summary>
    public C1LinkTarget LinkTarget
    {
      get { return _linkTarget; }
      set { _linkTarget = value; }
    }

    /// <summary>
    /// Gets description of the state.
    /// </summary>
    public string StatusText
    {
      get { return _statusText; }
    }

    /// <summary>
    /// Gets or sets the state of the hyperlink.
    /// </summary>
    public C1HyperlinkStateEnum State
    {
      get { return _state; }
      // Setting the state here also pushes it to the wrapped hyperlink when there is one.
      set { _state = value; if (_hyperlink != null) _hyperlink.State = value; }
    }

    /// <summary>
    /// Gets list of <see cref="C1HyperlinkInfo.Area"/>.
    /// </summary>
    public AreaCollection Areas
    {
      get { return _areas; }
    }
    
    #endregion//** object model
  }
}
