/*
 * Defines an inclusive, non-negative index span and parses text lists of such spans. The
 * constructor orders its bounds and rejects negatives. TryMerge joins spans that overlap or touch.
 * TryParse splits text on commas, spaces and semicolons, reads each piece as "n" or "a..b" through
 * TryParseRange, and adds the results to a RangeCollection, which merges them.
 */
using System;
using System.Linq;
using Bellero.Shared.Extensions;

namespace Bellero.ThemesShared.Controls
{
  public readonly struct Range : IEquatable<Range>
  {
    private static readonly char[] IndexSeparator = { ',', ' ', ';' };
    private static readonly string[] RangeSeparator = { ".." };

    public int StartIndex { get; }
    public int EndIndex { get; }

    /// <summary>
    /// Both ends are inclusive, so [2, 5] counts 4 and a single-index range counts 1.
    /// </summary>
    public int Count => EndIndex - StartIndex + 1;

    public Range(int index)
        : this(index, index)
    {
    }

    public Range(int startIndex, int endIndex)
    {
      if (startIndex < 0)
        throw new ArgumentOutOfRangeException(nameof(startIndex), "Value for startIndex must be a +ve number.");

      if (endIndex < 0)
        throw new ArgumentOutOfRangeException(nameof(endIndex), "Value for endIndex must be a +ve number.");

      // Swapped bounds are reordered rather than rejected, so new Range(5, 2) stores [2, 5] and
      // StartIndex <= EndIndex holds for every instance.
      if (startIndex <= endIndex)
      {
        StartIndex = startIndex;
        EndIndex = endIndex;
      }
      else
      {
        StartIndex = endIndex;
        EndIndex = startIndex;
      }
    }

    public override bool Equals(object obj)
    {
      return base.Equals(obj);
    }

    public bool Equals(Range other)
    {
      return StartIndex == other.StartIndex
        && EndIndex == other.EndIndex;
    }

    public override int GetHashCode()
    {
      return HashCode.Combine(StartIndex, EndIndex);
    }

    public bool Contains(Range other)
    {
      return StartIndex <= other.StartIndex
        && EndIndex >= other.EndIndex;
    }

    public Range? TryMerge(Range other)
    {
      // The +1 lets adjacent spans merge. For example, [1, 3] and [4, 6] pass the second test
      // because 3 + 1 >= 4, giving [1, 6], while [1, 3] and [5, 6] return null.
      bool isInBetween = (other.StartIndex <= EndIndex && other.EndIndex + 1 >= StartIndex)
        || (StartIndex <= other.EndIndex && EndIndex + 1 >= other.StartIndex);

      if (!isInBetween)
        return null;

      int startIndex = Math.Min(StartIndex, other.StartIndex);
      int endIndex = Math.Max(EndIndex, other.EndIndex);

      return new(startIndex, endIndex);
    }

    public static RangeCollection Parse(string input)
    {
      if (TryParse(input, out var result))
        return result;

      // Same rules as TryParse, but failure throws FormatException instead of returning false.
      throw new FormatException("Input format is not valid.");
    }

    public static bool TryParse(string input, out RangeCollection? ranges)
    {
      ranges = null;

      // Null or empty input fails, but input made only of separators, such as ", ", succeeds with
      // an empty collection.
      if (string.IsNullOrEmpty(input))
        return false;

      RangeCollection parsed = new();

      foreach (string item in input.Split(IndexSeparator, StringSplitOptions.RemoveEmptyEntries))
      {
        // One bad piece fails the whole parse and leaves ranges null. For example, "1, 3..5;9"
        // gives [1, 1], [3, 5] and [9, 9], but "1, x" gives false.
        if (TryParseRange(item) is not Range range)
          return false;

        parsed.Add(range);
      }

      ranges = parsed;

      return true;
    }

    public static Range? TryParseRange(string input)
    {
      if (input == null)
        return null;

      // Empty pieces are dropped, so "..5" reads as the single index 5, while "3..5..7" is
      // rejected for having three parts. "5..3" is accepted and reordered to [3, 5].
      string[] items = input.Split(RangeSeparator, StringSplitOptions.RemoveEmptyEntries);

      if ((items.Length < 1) || items.Length > 2)
        return null;

      if (items.Length == 1)
      {
        // Negative numbers return null here instead of reaching the constructor, which would
        // throw.
        if (items[0].TryParseToInt32(out int index) && index >= 0)
          return new(index);

        return null;
      }

      if (items[0].TryParseToInt32(out int startIndex) && startIndex >= 0
          && items[1].TryParseToInt32(out int endIndex) && endIndex >= 0
        )
        return new(startIndex, endIndex);

      return null;
    }

    public override string ToString()
    {
      return $"[{StartIndex}, {EndIndex}]";
    }

    public static bool operator ==(Range left, Range right) => left.Equals(right);

    public static bool operator !=(Range left, Range right) => !(left == right);
  }
}
