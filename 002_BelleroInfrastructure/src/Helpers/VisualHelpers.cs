using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Bellero.Utilities;

namespace Bellero.Infrastructure.Helpers
{
  public static class VisualHelpers
  {
    /// <summary>
    /// Finds a Child of a given item in the visual tree. 
    /// </summary>
    /// <param name="parent">A direct parent of the queried item.</param>
    /// <param name="name">x:Name or Name of child. </param>
    /// <returns>The first item that has the submitted name. 
    /// If not matching item can be found, 
    /// null is being returned.</returns>
    [CoverageExcludeAttribute]
    public static DependencyObject FindVisualChild(this DependencyObject parent, string name)
    {
      // Confirm parent and name are valid. 
      if (parent == null || string.IsNullOrEmpty(name))
      {
        return null;
      }

      // The parent itself is checked first, so a parent whose Name matches is returned instead of
      // a descendant.
      if (parent is FrameworkElement &&
        (parent as FrameworkElement).Name == name)
      {
        return parent;
      }

      DependencyObject foundChild = null;
      int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
      // Depth-first: a match deep under an earlier child wins over a shallower match under a later
      // child.
      for (int i = 0; i < childrenCount; i++)
      {
        DependencyObject child = VisualTreeHelper.GetChild(parent, i);
        foundChild = FindVisualChild(child, name);
        if (foundChild != null)
          break;
      }

      return foundChild;
    }


    /// <summary>
    /// Finds a Child of a given item in the visual tree. 
    /// </summary>
    /// <param name="parent">A direct parent of the queried item.</param>
    /// <typeparam name="TChild">The type of the queried item.</typeparam>
    /// <returns>The first child item that matches the submitted type parameter. 
    /// If not matching item can be found, 
    /// null is being returned.</returns>
    [CoverageExcludeAttribute]
    public static TChild FindVisualChild<TChild>(this DependencyObject parent)
      where TChild : DependencyObject
    {
      // Unlike the name overload, the parent is never tested and a null parent is not guarded
      // against.
      for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
      {
        var child = VisualTreeHelper.GetChild(parent, i);
        var result = child as TChild;
        if (result != null)
        {
          return result;
        }

        var childOfChild = FindVisualChild<TChild>(child);
        if (childOfChild != null)
        {
          return childOfChild;
        }
      }

      return null;
    }

    /// <summary>
    /// Finds a Parent of a given item on the visual tree. 
    /// </summary>
    /// <typeparam name="TParent">The type of the queried item.</typeparam>
    /// <param name="child">A child of the queried item.</param>
    /// <returns>The first parent item that matches the submitted type parameter. 
    /// If not matching item can be found, 
    /// a null parent is being returned.</returns>
    [CoverageExcludeAttribute]
    public static TParent FindVisualParent<TParent>(this DependencyObject child)
      where TParent : DependencyObject
    {
      while (true)
      {
        // Walks visual parents only, so elements reachable only through the logical tree stop the
        // walk and return null.
        var parentObject = VisualTreeHelper.GetParent(child);

        if (parentObject == null)
        {
          return null;
        }

        var parent = parentObject as TParent;
        if (parent != null)
        {
          return parent;
        }
        child = parentObject;
      }
    }

    /// <summary>
    /// Lazy depth-first enumeration; a matching child is yielded before its own descendants, and a
    /// null root yields nothing.
    /// </summary>
    public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject rootObject) where T : DependencyObject
    {
      if (rootObject != null)
      {
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(rootObject); ++i)
        {
          DependencyObject child = VisualTreeHelper.GetChild(rootObject, i);
          if (child is T)
          {
            yield return (T)child;
          }

          foreach (T childOfChild in child.FindVisualChildren<T>())
          {
            yield return childOfChild;
          }
        }
      }
    }

    public static FrameworkElement FindVisualChild <T>(this DependencyObject rootObject, object dataContext)  where T : DependencyObject
    {
      // Matches by reference equality on DataContext, so an equal but different instance is not
      // found; returns null when nothing matches.
      return rootObject.FindVisualChildren<T>().OfType<FrameworkElement>().FirstOrDefault(e => e.DataContext == dataContext);
    }
  }
}
