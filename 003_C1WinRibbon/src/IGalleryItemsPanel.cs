/*
 * Declares events for closing, a view change and focus leaving the last item, plus methods that
 * move focus to either end.
 */
using System;

namespace C1.Win.Ribbon {
  public interface IGalleryItemsPanel {
    event EventHandler DropDownClosed;
    event EventHandler<SelectedViewChangedEventArgs> SelectedViewChanged;
    event EventHandler LastItemLostFocus;
    void FocusFirstItem();
    void FocusLastItem();
  }
}
