/*
 * A WPF canvas that holds designer items, keeps track of which of them are selected, and accepts
 * toolbox drags that create new items. OnDrop creates an instance of the dragged type, wraps it in
 * a DesignerItem and makes it the only selection. The preview drag handlers refuse a drop whose
 * content type is already on the canvas. The selection lives in SelectedItems, and
 * SelectedItemsNum is reset after every change to it. The align and delete commands act on that
 * list and then flag the main window as modified, while a press on the bare background starts a
 * rubber-band adorner.
 */
using RemoteOnAir.Interfaces;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RemoteOnAir.Designer {
    public class DesignerCanvas : Canvas {
        private Line _vertLine1 = new Line();
        private Line _vertLine2 = new Line();
        private Line _horLine1 = new Line();
        private Line _horLine2 = new Line();
        private Line _horAttachLine = new Line();
        private Line _vertAttachLine = new Line();
        /// <summary>
        /// Reached through the AttachMgr property; deleteSelectedItem and the add/remove helpers
        /// below keep its elements in step with the selection and the canvas children.
        /// </summary>
        private AttachMgr _attachMgr = new AttachMgr(7);
        /// <summary>
        /// Keeps the order in which entries were added, and index 0 is the reference every Align
        /// method lines the others up with.
        /// </summary>
        private List<ISelectable> _selectedItems = new List<ISelectable>();

        /// <summary>
        /// Mirrors SelectedItems.Count as a bindable value that only this class can set; a List
        /// raises no change notice, so every method that edits the list writes the count back.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsNumProperty = DependencyProperty.Register("SelectedItemsNum", typeof(int), typeof(DesignerCanvas), new PropertyMetadata(0));
        public int SelectedItemsNum {
            get { return (int)GetValue(SelectedItemsNumProperty); }
            private set { SetValue(SelectedItemsNumProperty, value); }
        }

        /// <summary>
        /// Holds where a press landed on the bare canvas; OnMouseMove clears it as soon as the left
        /// button is no longer down.
        /// </summary>
        private Nullable<Point> _rubberbandSelectionStartPoint = null;
        private Nullable<Point> RubberbandSelectionStartPoint { get { return _rubberbandSelectionStartPoint; } set { _rubberbandSelectionStartPoint = value; } }

        private Line VertLine1 { get { return _vertLine1; } }
        private Line VertLine2 { get { return _vertLine2; } }
        private Line HorLine1 { get { return _horLine1; } }
        private Line HorLine2 { get { return _horLine2; } }
        private Line HorAttachLine { get { return _horAttachLine; } }
        private Line VertAttachLine { get { return _vertAttachLine; } }

        public AttachMgr AttachMgr { get { return _attachMgr; } }
        public List<ISelectable> SelectedItems { get { return _selectedItems; } }
            
        /// <summary>
        /// AllowDrop must be true or no drag and drop events reach the canvas. The six guide lines
        /// are styled once here but only appear when showDesignerLine adds them as children.
        /// </summary>
        public DesignerCanvas() : base() {
            AllowDrop = true;
            VertLine1.Stroke = Brushes.LightSteelBlue;
            VertLine1.StrokeThickness = 2.0;
            VertLine2.Stroke = Brushes.LightSteelBlue;
            VertLine2.StrokeThickness = 2.0;
            HorLine1.Stroke = Brushes.LightSteelBlue;
            HorLine1.StrokeThickness = 2.0;
            HorLine2.Stroke = Brushes.LightSteelBlue;
            HorLine2.StrokeThickness = 2.0;
            HorAttachLine.Stroke = Brushes.DarkBlue;
            HorAttachLine.StrokeThickness = 2.0;
            VertAttachLine.Stroke = Brushes.DarkBlue;
            VertAttachLine.StrokeThickness = 2.0;
        }

        /// <summary>
        /// Needs two or more selected entries and takes the bottom edge of entry 0 as the target.
        /// Example: entry 0 at Top 10 with height 40 gives 50, so an item at Top 30 with height 10
        /// gets delta 10 and moves to Top 40.
        /// </summary>
        public void AlignBottom() {
            if (SelectedItems.Count > 1) {
                double bottom = Canvas.GetTop((UIElement)SelectedItems[0]) + ((FrameworkElement)SelectedItems[0]).ActualHeight;
                foreach (ISelectable item in SelectedItems) {
                    DesignerItem desItem = item as DesignerItem;
                    if (desItem != null) {
                        double delta = bottom - (Canvas.GetTop(desItem) + desItem.ActualHeight);
                        Canvas.SetTop(desItem, Canvas.GetTop(desItem) + delta);
                    }
                }
                SetModified();
            }
        }

        /// <summary>
        /// Centres horizontally on entry 0. Example: entry 0 at Left 0 with width 100 gives 50, so
        /// an item 20 wide at Left 10 has centre 20, delta 30, and moves to Left 40.
        /// </summary>
        public void AlignHorizontalCenter() {
            if (SelectedItems.Count > 1) {
                double center = Canvas.GetLeft((UIElement)SelectedItems[0]) + ((FrameworkElement)SelectedItems[0]).ActualWidth / 2.0;
                foreach (ISelectable item in SelectedItems) {
                    DesignerItem desItem = item as DesignerItem;
                    if (desItem != null) {
                        double delta = center - (Canvas.GetLeft(desItem) + desItem.ActualWidth / 2.0);
                        Canvas.SetLeft(desItem, Canvas.GetLeft(desItem) + delta);
                    }
                }
                SetModified();
            }
        }

        /// <summary>
        /// Same scheme as AlignHorizontalCenter, but it uses Top and ActualHeight, so the vertical
        /// midpoints match.
        /// </summary>
        public void AlignVerticalCenter() {
            if (SelectedItems.Count > 1) {
                double middle = Canvas.GetTop((UIElement)SelectedItems[0]) + ((FrameworkElement)SelectedItems[0]).ActualHeight / 2.0;
                foreach (ISelectable item in SelectedItems) {
                    DesignerItem desItem = item as DesignerItem;
                    if (desItem != null) {
                        double delta = middle - (Canvas.GetTop(desItem) + desItem.ActualHeight / 2.0);
                        Canvas.SetTop(desItem, Canvas.GetTop(desItem) + delta);
                    }
                }
                SetModified();
            }
        }

        /// <summary>
        /// Here delta is the target minus the current Left, so each item's Left simply becomes
        /// entry 0's Left.
        /// </summary>
        public void AlignLeft() {
            if (SelectedItems.Count > 1) {
                double left = Canvas.GetLeft((UIElement)SelectedItems[0]);
                foreach (ISelectable item in SelectedItems) {
                    DesignerItem desItem = item as DesignerItem;
                    if (desItem != null) {
                        double delta = left - Canvas.GetLeft(desItem);
                        Canvas.SetLeft(desItem, Canvas.GetLeft(desItem) + delta);
                    }
                }
                SetModified();
            }
        }

        /// <summary>
        /// Matches right edges. Example: entry 0 at Left 20 with width 80 gives 100, so an item 30
        /// wide ends at Left 70.
        /// </summary>
        public void AlignRight() {
            if (SelectedItems.Count > 1) {
                double right = Canvas.GetLeft((UIElement)SelectedItems[0]) + ((FrameworkElement)SelectedItems[0]).ActualWidth;
                foreach (ISelectable item in SelectedItems) {
                    DesignerItem desItem = item as DesignerItem;
                    if (desItem != null) {
                        double delta = right - (Canvas.GetLeft(desItem) + desItem.ActualWidth);
                        Canvas.SetLeft(desItem, Canvas.GetLeft(desItem) + delta);
                    }
                }
                SetModified();
            }
        }

        /// <summary>
        /// Gives each DesignerItem the same Top as entry 0.
        /// </summary>
        public void AlignTop() {
            if (SelectedItems.Count > 1) {
                double top = Canvas.GetTop((UIElement)SelectedItems[0]);
                foreach (ISelectable item in SelectedItems) {
                    DesignerItem desItem = item as DesignerItem;
                    if (desItem != null) {
                        double delta = top - Canvas.GetTop(desItem);
                        Canvas.SetTop(desItem, Canvas.GetTop(desItem) + delta);
                    }
                }
                SetModified();
            }
        }

        /// <summary>
        /// Throws on null and ignores an item that is already in the list, so entries stay unique.
        /// The count is written back either way.
        /// </summary>
        public void selectItem(ISelectable item) {
            if (item == null) {
                throw new ArgumentNullException("item");
            }
            
            if (!SelectedItems.Contains(item)) {
                SelectedItems.Add(item);
                item.IsSelected = true;
            }
            SelectedItemsNum = SelectedItems.Count;
        }

        /// <summary>
        /// Removing an item that is not in the list changes nothing there, but its IsSelected flag
        /// is still set to false.
        /// </summary>
        public void unselectItem(ISelectable item) {
            if (item == null) {
                throw new ArgumentNullException("item");
            }

            SelectedItems.Remove(item);
            item.IsSelected = false;
            SelectedItemsNum = SelectedItems.Count;
        }

        /// <summary>
        /// Clears each entry's flag before emptying the list, so no item is left showing as
        /// selected.
        /// </summary>
        public void unselectAllItems() {
            SelectedItems.ForEach((i) => { i.IsSelected = false; });
            SelectedItems.Clear();
            SelectedItemsNum = SelectedItems.Count;
        }

        /// <summary>
        /// Rebuilds the list from the canvas children in their child order and skips any child that
        /// is not ISelectable.
        /// </summary>
        public void selectAllItems() {
            SelectedItems.Clear();
            foreach (UIElement item in this.Children) {
                ISelectable selItem = item as ISelectable;
                if (selItem != null) {
                    SelectedItems.Add(selItem);
                    selItem.IsSelected = true;
                }
            }
            SelectedItemsNum = SelectedItems.Count;
        }

        /// <summary>
        /// Takes each entry off the canvas and out of AttachMgr, then empties the selection. It
        /// marks the window modified even when nothing was selected.
        /// </summary>
        public void deleteSelectedItem() {
            foreach (ISelectable i in SelectedItems) {
                FrameworkElement item = i as FrameworkElement;
                if (item != null) {
                    this.Children.Remove(item);
                    this.AttachMgr.removeElement(item);
                }
            }
            SelectedItems.Clear();
            SelectedItemsNum = SelectedItems.Count;
            SetModified();
        }
        
        public void addSelectedToAttachMgr() {
            foreach (ISelectable item in SelectedItems) {
                FrameworkElement element = item as FrameworkElement;
                if (element != null) {
                    this.AttachMgr.addElement(element);
                }
            }
        }

        /// <summary>
        /// The foreach casts every entry to DesignerItem, so every selected entry must be one when
        /// this is called.
        /// </summary>
        public void removeSelectedFromAttachMgr() {
            foreach (DesignerItem item in SelectedItems) {
                this.AttachMgr.removeElement(item);
            }
        }

        /// <summary>
        /// Throws on null, then checks the block's runtime type.
        /// </summary>
        public bool containsBlock(object block) {
            if (block == null) {
                throw new ArgumentNullException("block");
            }

            return containsBlock(block.GetType());
        }

        /// <summary>
        /// Looks only at DesignerItem children whose Content is set and needs the exact type, so a
        /// subclass does not match. A null type yields false.
        /// </summary>
        public bool containsBlock(Type blockType) {
            if (blockType == null) {
                return false;
            }

            foreach (object item in this.Children) {
                DesignerItem designerItem = item as DesignerItem;
                if (designerItem != null) {
                    if (designerItem.Content != null) {
                        Type contentType = designerItem.Content.GetType();
                        if (blockType == contentType) {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Maps each enum value to its Line, and any other value does nothing.
        /// </summary>
        public void showDesignerLine(DesignerLine line, double x1, double x2, double y1, double y2, bool bVisible) {
            switch (line) {
                case DesignerLine.Vert1:
                    showDesignerLineInternal(VertLine1, x1, x2, y1, y2, bVisible);
                    break;

                case DesignerLine.Vert2:
                    showDesignerLineInternal(VertLine2, x1, x2, y1, y2, bVisible);
                    break;

                case DesignerLine.Hor1:
                    showDesignerLineInternal(HorLine1, x1, x2, y1, y2, bVisible);
                    break;

                case DesignerLine.Hor2:
                    showDesignerLineInternal(HorLine2, x1, x2, y1, y2, bVisible);
                    break;

                case DesignerLine.HorAttach:
                    showDesignerLineInternal(HorAttachLine, x1, x2, y1, y2, bVisible);
                    break;

                case DesignerLine.VertAttach:
                    showDesignerLineInternal(VertAttachLine, x1, x2, y1, y2, bVisible);
                    break;

                default:
                    break;
            }
        }        

        /// <summary>
        /// The coordinates are set even when the line is being hidden. The Contains check keeps the
        /// same Line from being added twice, which WPF would refuse, and removing a line that is
        /// not a child changes nothing.
        /// </summary>
        private void showDesignerLineInternal(Line line, double x1, double x2, double y1, double y2, bool bVisible) {
            if (line == null) {
                throw new ArgumentNullException("line");
            }
            line.X1 = x1;
            line.X2 = x2;
            line.Y1 = y1;
            line.Y2 = y2;

            if (bVisible && !this.Children.Contains(line)) {
                this.Children.Add(line);
            }
            else if (!bVisible) {
                this.Children.Remove(line);
            }
        }

        /// <summary>
        /// Enter, over and leave all run the same check, so the cursor shows a refused drop for a
        /// duplicate type before OnDrop is ever reached.
        /// </summary>
        protected override void OnPreviewDragOver(DragEventArgs e) {
            CheckDropAllowance(e);
            base.OnPreviewDragOver(e);
        }

        protected override void OnPreviewDragEnter(DragEventArgs e) {
            CheckDropAllowance(e);
            base.OnPreviewDragEnter(e);
        }

        protected override void OnPreviewDragLeave(DragEventArgs e) {
            CheckDropAllowance(e);
            base.OnPreviewDragLeave(e);
        }

        /// <summary>
        /// Acts only when the press hits the canvas itself rather than a child item: it records the
        /// rubber-band start and clears the selection.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e) {
            base.OnMouseDown(e);

            if (e.Source == this) {
                RubberbandSelectionStartPoint = e.GetPosition(this);
                unselectAllItems();
                e.Handled = true;
            }            
        }

        /// <summary>
        /// Every move event that has a start point adds a RubberbandAdorner anchored at that point,
        /// and the event is marked handled in all cases.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);

            if (e.LeftButton != MouseButtonState.Pressed) {
                RubberbandSelectionStartPoint = null;
            }

            if (RubberbandSelectionStartPoint.HasValue) {
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this);
                if (adornerLayer != null) {
                    adornerLayer.Add(new RubberbandAdorner(this, RubberbandSelectionStartPoint));
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Only DragObject payloads are used, and a type already on the canvas is rejected a second
        /// time here. The new content is built with the type's parameterless constructor. The
        /// position is clamped at 0, so a drop at (-5, 20) places the item at Left 0 and Top 20.
        /// </summary>
        protected override void OnDrop(DragEventArgs e) {
            base.OnDrop(e);

            if (e.Data == null) {
                return;
            }

            DragObject newDesItemContent = e.Data.GetData(typeof(DragObject)) as DragObject;
            if (newDesItemContent != null && newDesItemContent.Type != null) {

                if (containsBlock(newDesItemContent.Type)) {
                    //Do not add same blocks twice!
                    return;
                }

                object newContent = Activator.CreateInstance(newDesItemContent.Type);
                if (newContent != null) {

                    UIElement obj = newContent as UIElement;
                    if (obj != null) {
                        obj.IsEnabled = true;
                    }

                    DesignerItem newItem = new DesignerItem();
                    newItem.Content = newContent;
                    Canvas.SetLeft(newItem, Math.Max(0, e.GetPosition(this).X));
                    Canvas.SetTop(newItem, Math.Max(0, e.GetPosition(this).Y));

                    Children.Add(newItem);
                    unselectAllItems();
                    selectItem(newItem);
                    SetModified();
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Reports the farthest right and bottom edges of any child plus a 10 unit margin, so the
        /// canvas grows with its content. Example: a child at Left 100 that is 50 wide gives a
        /// width of 160. An unset Left or Top (NaN) counts as 0.
        /// </summary>
        protected override Size MeasureOverride(Size constraint) {
            Size desiredSize = new Size();

            foreach (UIElement element in this.Children) {
                double desiredX = Canvas.GetLeft(element);
                double desiredY = Canvas.GetTop(element);

                desiredX = double.IsNaN(desiredX) ? 0 : desiredX;
                desiredY = double.IsNaN(desiredY) ? 0 : desiredY;

                element.Measure(constraint);
                Size elementDesSize = element.DesiredSize;

                if (!double.IsNaN(elementDesSize.Width) && !double.IsNaN(elementDesSize.Height)) {
                    desiredSize.Width = Math.Max(desiredSize.Width, desiredX + elementDesSize.Width);
                    desiredSize.Height = Math.Max(desiredSize.Height, desiredY + elementDesSize.Height);
                }
            }
            desiredSize.Width += 10;
            desiredSize.Height += 10;

            return desiredSize;
        }

        /// <summary>
        /// Sets Effects to None only for a type that is already placed, and otherwise keeps the
        /// effect the source offered.
        /// </summary>
        private void CheckDropAllowance(DragEventArgs e) {
            if (e != null && e.Data != null) {
                DragObject newDesItemContent = e.Data.GetData(typeof(DragObject)) as DragObject;
                if (newDesItemContent != null) {
                    e.Effects = containsBlock(newDesItemContent.Type) ? DragDropEffects.None : e.Effects;
                }
            }
        }

        /// <summary>
        /// Does nothing unless the main window is a RemoteOnAirWindow; the flag defaults to true.
        /// </summary>
        private void SetModified(bool bModified = true) {
            if(Application.Current.MainWindow is RemoteOnAirWindow main) {
                main.Modified = bModified;
            }
       }
    }
}
