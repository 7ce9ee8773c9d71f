namespace Bellero.ThemesShared
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using System.Text;
  using System.Text.RegularExpressions;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using System.Windows.Media;
  using Microsoft.Practices.Prism.Mvvm;
  #region Documentation

  /// <summary>
  /// A text box for entering an IPv4 address. Its behavior includes:
  ///   - Keeping the address in four octets separated by '.'.
  ///   - Moving between octets when tab, shift+tab, '.' or shift+'.' are pressed, and ignoring the space key.
  /// </summary>

  #endregion
  public class IPAddressTextBoxControl : TextBox
  {
    #region Fields
    [SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
    public static readonly DependencyPropertyKey IsValidValueProperty = DependencyProperty.RegisterReadOnly("IsValidValue", typeof(bool), typeof(IPAddressTextBoxControl), new PropertyMetadata(true, IsValidValuePropertyChangedCallback));
    public static readonly DependencyProperty TextDataProperty = DependencyProperty.Register("TextData", typeof(string), typeof(IPAddressTextBoxControl), new PropertyMetadata("", TextDataPropertyChangedCallback));

    private readonly Brush _defaultSelectionBrush;

    private readonly Brush _invalidValueSelectionBrush = new SolidColorBrush(Colors.Red);
    #endregion
    #region Constructor
    public IPAddressTextBoxControl()
    {
      DataObject.AddCopyingHandler(this, (sender, args) =>
      {
        Clipboard.SetDataObject(Text.Replace(" ", string.Empty));
        args.CancelCommand();
      });

      DataObject.AddPastingHandler(this, PasteHandler);

      Text = "0.0.0.0";
      // Captured after the base constructor has applied the default brush, so it can be put back
      // when the value becomes valid again.
      _defaultSelectionBrush = SelectionBrush;
      IsEnabledChanged += IPAddressTextBoxControl_IsEnabledChanged;
    }
    #endregion
    #region Properties
    public bool IsValidValue
    {
      get
      {
        return (bool) GetValue(IsValidValueProperty.DependencyProperty);
      }
      protected set
      {
        SetValue(IsValidValueProperty, value);
      }
    }

    /// <summary>
    /// Gets or sets text data.
    /// </summary>
    public string TextData
    {
      get
      {
        return (string)GetValue(TextDataProperty);
      }
      set
      {
        SetValue(TextDataProperty, value);
      }
    }
    #endregion

    #region Methods
    #region Public
    /// <summary>
    /// Make sure the data is in a proper IP address format, such as '005.42.66.55'.
    /// </summary>
    /// <param name="value">The IP address</param>
    /// <returns>The IP address as a string with no whitespace</returns>
    public static string MakeIpv4Format(string value)
    {
      var properFormat = value.Split('.');
      if (properFormat.Length != 4)
      {
        return value;
      }

      var values = new List<string>();
      foreach (var octet in properFormat)
      {
        int octetValue;
        if (int.TryParse(octet, out octetValue))
        {
          values.Add(octetValue.ToString());
        }
        else
        {
          return value;
        }
      }

      var toRet = new StringBuilder();
      toRet.Append(string.Join(".", values));

      return toRet.ToString();
    }
    #endregion
    #region Protected
    protected override void OnContextMenuOpening(ContextMenuEventArgs e)
    {
      // A disabled box shows no context menu, so copy and paste cannot be reached through it.
      if (!IsEnabled)
      {
        e.Handled = true;
      }

      base.OnContextMenuOpening(e);
    }

    protected override void OnPreviewLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
      // Text made only of spaces, dots and zeros, including octets emptied by deletion, is reset
      // to the canonical zero address before it is published.
      if (string.IsNullOrEmpty(Text) || Text.All(x => x == ' ' || x == '.' || x == '0'))
      {
        Text = "0.0.0.0";
      }

      // Whitespace is removed before formatting, because int.TryParse would reject an octet like "
      // 5" only if it had inner spaces; the result becomes the bound value.
      TextData = MakeIpv4Format(Regex.Replace(Text, @"\s+", string.Empty));

      base.OnPreviewLostKeyboardFocus(e);
    }

    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
      base.OnMouseDown(e);

      // Text is indexed at CaretIndex and CaretIndex - 1 below, so the caret must lie strictly
      // inside the text.
      if (CaretIndex <= 0 || CaretIndex >= Text.Length)
      {
        return;
      }

      // A click that lands beside a dot next to a padding space is nudged onto the space, so the
      // caret stays inside an octet and off the dot.
      if (Text[CaretIndex] == '.' && Text[CaretIndex - 1] == ' ')
      {
        CaretIndex--;
      }
      else if (Text[CaretIndex - 1] == '.' && Text[CaretIndex] == ' ')
      {
        CaretIndex++;
      }
    }

    /// <summary>
    /// Intercept key strokes before they are processed.  Keys like the 'Del' key will see a different caret index after the processing is done.
    /// </summary>
    /// <param name="e">The Key event args</param>
    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
      // Runs first so every key handler below can count on three dots being present.
      OnPreviewKeyEntered();
      switch (e.Key)
      {
        case Key.Delete:
          OnPreviewDeleteKeyDown(ref e);
          break;
        case Key.Back:
          OnPreviewBackKeyDown(ref e);
          break;
        case Key.Tab:
        case Key.Decimal:
        case Key.OemPeriod:
          // Octet movement is done by hand and the key is marked handled, so Tab never leaves the
          // control and a typed '.' is never inserted.
          MoveToDifferentOctet(e.KeyboardDevice.Modifiers == ModifierKeys.Shift);
          SelectOctet(GetCurrentOctet(Text, CaretIndex));
          e.Handled = true;
          break;
        case Key.Space:
          e.Handled = true;
          break;
      }

      base.OnPreviewKeyDown(e);
    }

    protected override void OnTextInput(TextCompositionEventArgs e)
    {
      int number;
      // Any input that is not a number is dropped, which includes '.' and letters.
      e.Handled = !int.TryParse(e.Text, out number);

      // See if we simply don't have anything selected and are at an invalid octet
      if (e.Handled == false)
      {
        if (SelectionLength == 0)
        {
          var info = GetCurrentOctetBounds(Text, CaretIndex);
          // Bounds are (start, end) of the octet around the caret; end is the index of the next
          // dot, or the text length for the last octet.
          if ((info.Item2 - info.Item1) >= 0)
          {
            // See if we're trying to add a number more than 255
            if ((Text.Substring(info.Item1, info.Item2 - info.Item1).Trim().Length == 3) && (info.Item2 - CaretIndex < 2))
            {
              if (Text.Length == info.Item2)
              {
                e.Handled = true;
              }
              else
              {
                CaretIndex = info.Item2 + 1;
              }
            }

            // See if the caret index is past the end of the string and the string is 3
            // characters long and we're trying to enter another number at the end of the string.
            info = GetCurrentOctetBounds(Text, CaretIndex);
            // Checked again at the caret's new position, since the octet it jumped into may be
            // full as well.
            if (Text.Substring(info.Item1, info.Item2 - info.Item1).Trim().Length == 3)
            {
              e.Handled = true;
            }
          }
        }
        else
        {
          var tmpStr = new StringBuilder(Text);
          var caretIndex = SelectionStart;
          // Selected text is removed by hand and the dots are padded back, so replacing a
          // selection that spans a dot cannot drop an octet.
          tmpStr.Remove(SelectionStart, SelectionLength);
          var octetCount = tmpStr.ToString().Count(x => x == '.');
          if (octetCount < 3)
          {
            for (var i = 0; i < (3 - octetCount); i++)
            {
              tmpStr.Append(".");
            }
          }

          Text = tmpStr.ToString();

          // The caret goes back to where the selection began, so the typed digit lands there when
          // base processing runs.
          CaretIndex = caretIndex;
        }
      }

      base.OnTextInput(e);
    }
    #endregion
    #region Private

    private static int GetCurrentOctet(string address, int caretIndex)
    {
      var i = 0;
      var currentOctet = 0;

      foreach (var addressChar in address)
      {
        if (i >= caretIndex)
        {
          break;
        }

        if (addressChar == '.')
        {
          currentOctet++;
        }

        i++;
      }

      return currentOctet;
    }

    private static Tuple<int, int> GetCurrentOctetBounds(string address, int currentPosition)
    {
      var beginIndex = 0;
      var endIndex = 0;
      var i = 0;
      foreach (var addressAsChar in address)
      {
        // The last dot before the position sets the start; the first dot at or after it sets the
        // end.
        if (i < currentPosition && addressAsChar == '.')
        {
          beginIndex = i + 1;
        }
        else if (addressAsChar == '.')
        {
          endIndex = i;
          break;
        }

        i++;
      }

      // No dot at or after the position means the caret is in the last octet, so the end is the
      // text length. A leading '.' leaves the end at 0. Throws on an empty string.
      if (endIndex == 0 && address[0] != '.')
      {
        endIndex = address.Length;
      }

      return new Tuple<int, int>(beginIndex, endIndex);
    }

    private static void IsValidValuePropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
      var addr = dependencyObject as IPAddressTextBoxControl;
      if (addr != null)
      {
        addr.SelectionBrush = ((bool)dependencyPropertyChangedEventArgs.NewValue) ? addr._defaultSelectionBrush : addr._invalidValueSelectionBrush;
      }
    }

    private static void TextDataPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
      var addr = dependencyObject as IPAddressTextBoxControl;
      if (addr != null && dependencyPropertyChangedEventArgs.NewValue != null)
      {
        var value = dependencyPropertyChangedEventArgs.NewValue.ToString();
        // Null leaves Text alone; an empty value shows the zero address.
        addr.Text = string.IsNullOrEmpty(value) ? "0.0.0.0" : value;
      }
    }

    /// <summary>
    /// Checks that the IP address is valid.  It also gurantees there are 3 octest in the address.
    /// For example, '255.22' will return as: '255.22. . '
    /// </summary>
    /// <param name="address">The IP address to be validated.</param>
    /// <param name="adjustedAddress">This is the address we build from the passed-in paramenter, we then add one or two '.' characters.</param>
    /// <returns>
    ///   -1:  Address is Valid.  OctetNumber set
    ///    0:  Address is NOT Valid.
    /// 1..3:  Address is NOT valid. 1, 2 or 3 has wrong values.
    /// </returns>
    private static int ValidateAndGetAdjustedAddress(string address, out string adjustedAddress)
    {
      adjustedAddress = null;

      // Index of the first octet that is empty, not a number, or over 255; it stays -1 when all
      // four are valid.
      var machingOctet = -1;
      var octetCount = 0;
      foreach (var c in address)
      {
        switch (c)
        {
          case ' ':
          case '.':
            break;
          default:
            // Any char other than a digit, space or dot makes the whole input invalid, and
            // adjustedAddress stays null.
            if (c < '0' || c > '9')
            {
              return 0;
            }

            break;
        }

        if (c == '.')
        {
          octetCount++;
        }
      }

      // More than three dots are reported as octet 3 being wrong, and adjustedAddress stays null.
      if (octetCount > 3)
      {
        return 3;
      }

      var padded = new StringBuilder();
      padded.Append(address);
      for (var i = 0; i < (3 - octetCount); i ++)
      {
        padded.Append(".");
      }

      if (!string.IsNullOrEmpty(padded?.ToString()))
      {
        address = padded?.ToString();
      }

      // After padding there are always at least four parts, so octets[0..3] is safe; any part past
      // the fourth is ignored.
      var octets = address.Split('.').ToArray();

      // Rebuild the address to be in: '005.255.016.055' format.
      var newAddress = new StringBuilder(16);
      for (var i = 0; i < 4; i ++)
      {
        ushort octetValue = 0;
        var octetsAsStr = octets[i].Trim();
        if (string.IsNullOrEmpty(octetsAsStr) || !ushort.TryParse(octetsAsStr, out octetValue) || octetValue > 255)
        {
          if (machingOctet == -1)
          {
            machingOctet = i;
          }
        }

        // Leading zeros and spaces are dropped: " 05" becomes "5".
        newAddress.Append(octetValue.ToString());
        newAddress.Append(".");
      }

      adjustedAddress = newAddress.ToString().TrimEnd('.');
      return machingOctet;
    }
    #endregion
    #region Events
    private void IPAddressTextBoxControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if (IsEnabled)
      {
        Opacity = 1;
      }
      else
      {
        Opacity = 0.5;
      }
    }

    private void MoveToDifferentOctet(bool moveToPrevious)
    {
      // The octet is taken from the caret before Text is replaced, because the rebuilt address may
      // have different lengths.
      var octetNumber = Text.Substring(0, CaretIndex).Count(x => x == '.');
      string finalValue;
      var validationValue = ValidateAndGetAdjustedAddress(Text, out finalValue);

      if (validationValue == -1)
      {
        // The address is valid so carry on as usual
        IsValidValue = true;
        Text = finalValue;

        // At the first or last octet no move happens and the selection is left as it is.
        if (octetNumber < 3 && !moveToPrevious)
        {
          SelectOctet(octetNumber + 1);
        }
        else if (octetNumber > 0 && moveToPrevious)
        {
          SelectOctet(octetNumber - 1);
        }
      }
      else
      {
        // The address is not valid so just select the invalid field.
        IsValidValue = false;
        SelectOctet(validationValue);
      }
    }

    private void OnPreviewBackKeyDown(ref KeyEventArgs e)
    {
      var caretIndex = CaretIndex;

      // Highlight the deletion
      if (SelectionLength > 0)
      {
        var tmpStr = new StringBuilder(Text);
        tmpStr.Remove(SelectionStart, SelectionLength);
        // The caret goes to the end of the text without its padding dots, so it sits before the
        // added dots.
        var newCaretIndex = tmpStr.Length;

        var octetCount = tmpStr.ToString().Count(x => x == '.');
        if (octetCount < 3)
        {
          for (var i = 0; i < (3 - octetCount); i++)
          {
            tmpStr.Append(".");
          }
        }

        Text = tmpStr.ToString();
        CaretIndex = newCaretIndex;
        e.Handled = true;
      }
      else if (CaretIndex > 1 && Text[CaretIndex - 1] == '.' && SelectionLength == 0)
      {
        // If the user is about to delete a '.' we need to stop him and reduce the caret by 1.  Deleting a '.' will change the value.
        caretIndex--;
        CaretIndex = caretIndex < 0 ? 0 : caretIndex;
        e.Handled = true;
      }
    }

    /// <summary>
    /// This function fixes the fact that the '.' is in fact part of the octet being changed.  This addresses a display issue only.
    /// For example, '123.23.' changes to '123.23..' and text is highlighted and selected as expected.  After, we call the SelectionStart
    /// function to check the caret index (actually, the SelectionStart property) which uses the new string '123.23..' and will return a 
    /// value as if we are done changing '.23.'.  If the user tabs out of the fields, the string/value will now become 
    /// '123.023..'.  This is fixed by simply removing '..' and adding it back in.  This way it becomes '123.  .  '.
    /// </summary>
    private void OnPreviewDeleteKeyDown(ref KeyEventArgs e)
    {
      // Highlight the deletion
      if (SelectionLength > 0)
      {
        var tmpStr = new StringBuilder(Text);
        tmpStr.Remove(SelectionStart, SelectionLength);
        var newCaretIndex = tmpStr.Length;

        var octetCount = tmpStr.ToString().Count(x => x == '.');
        if (octetCount < 3)
        {
          for (var i = 0; i < (3 - octetCount); i++)
          {
            tmpStr.Append(".");
          }
        }

        Text = tmpStr.ToString();
        CaretIndex = newCaretIndex;
        e.Handled = true;
      }
      else if (CaretIndex == Text.Length)
      {
        e.Handled = true;
      }
    }

    private void OnPreviewKeyEntered()
    {
      if (string.IsNullOrEmpty(Text))
      {
        Text = "0.0.0.0";
        return;
      }

      var octetCount = Text.Count(x => x == '.');
      if (octetCount < 3)
      {
        var tmpStr = new StringBuilder();
        for (var i = 0; i < (3 - octetCount); i++)
        {
          tmpStr.Append(".");
        }

        // Missing dots are added at the end, e.g. "1.2" becomes "1.2..".
        Text += tmpStr.ToString();
      }
    }

    private void PasteHandler(object sender, DataObjectPastingEventArgs dataObjectPastingEventArgs)
    {
      // The default paste is cancelled; clipboard text is checked and rebuilt first, so raw text
      // never lands in the box.
      dataObjectPastingEventArgs.CancelCommand();

      string adjustedAddress;
      var validationValue = ValidateAndGetAdjustedAddress(Clipboard.GetText(), out adjustedAddress);

      if (validationValue == -1)
      {
        Text = adjustedAddress;
        IsValidValue = true;
      }
      else
      {
        // Non-numeric or too many dots: the text stays as it is and is only marked invalid.
        if(validationValue == 0 && adjustedAddress == null)
        {
          IsValidValue = false;
          return;
        }

        if (validationValue > -1 && !string.IsNullOrWhiteSpace(adjustedAddress))
        {
          Text = adjustedAddress;
          // Otherwise the rebuilt text is shown with the first bad octet selected.
          SelectOctet(validationValue);
          IsValidValue = false;
        }
      }
    }

    private void SelectOctet(int octet)
    {
      // Octet numbers outside 0..3, such as -1 from validation, select nothing.
      if (octet > -1 && octet < 4)
      {
        var octetSplit = Text.Split('.');

        var selectStart = 0;
        if (octet == 0)
        {
          SelectionStart = 0;
        }
        else
        {
          for (var i = 0; i < octet; i++)
          {
            selectStart += octetSplit[i].Length;
          }

          selectStart += octet;

          SelectionStart = selectStart > Text.Length ? Text.Length : selectStart;
        }

        if (octet == 3)
        {
          SelectionLength = Text.Length - SelectionStart;
        }
        else
        {
          // The -1 and the increment below cancel, so the selection covers the octet's digits and
          // stops before its trailing dot. The result is clamped to the text and never falls before
          // the start.
          var octetEnd = SelectionStart + octetSplit[octet].Length - 1;
          if (octet < 3)
          {
            octetEnd++;
          }

          octetEnd = octetEnd > Text.Length ? Text.Length : (octetEnd < SelectionStart ? SelectionStart : octetEnd);

          SelectionLength = octetEnd - SelectionStart;
        }
      }
    }
    #endregion
    #endregion
  }
}
