/*
 * Reads the screen-migration data stored under Validations.dat and drops each feedback entry whose
 * Type is SystemArchitectureFeedbackItem and whose Identifier holds ErrorMessageKey
 * ERROR_MESSAGE_SAME_FILE_USED. It writes the data back only when at least one entry was dropped.
 * ScreenMigrator, built by the base constructor, does both the read and the write, and Migrate is
 * the only entry point.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
  class Compatibility_HMI_1698_Validation : BaseCompatibilityMigrator, ICompatibilityMigrator
  {
    private string _projectPath;
    private string ValidationFileName = "Validations.dat";
    public Compatibility_HMI_1698_Validation(string currentProjectCachePath) : base(currentProjectCachePath)
    {
      _projectPath = currentProjectCachePath;
    }

    public void Migrate()
    {
      RemoveInvalidValidationErrors();
    }

    private void RemoveInvalidValidationErrors()
    {
      const string systemArchitectureFeedbackItem = "SystemArchitectureFeedbackItem";
      var validationDictionary =
        this.ScreenMigrator.Read(ValidationFileName);
      // A null result means there is no validation data, so the method returns without writing
      // anything.
      if (validationDictionary == null)
      {
        return;
      }

      // Matches are collected first and removed after the loop, because removing from a List while
      // a foreach enumerates it throws InvalidOperationException.
      var toBeRemoved = new List<object>();
      var isDirty = false;
      var rawFeedbackItems = new object();
      if (validationDictionary.TryGetValue("FeedbackItems", out rawFeedbackItems))
      {
        var feedBackItems = rawFeedbackItems as List<object>;
        if (feedBackItems != null)
        {
          foreach (var feedbackItem in feedBackItems)
          {
            // Entries that are not dictionaries are skipped and stay in the list.
            var feedBackItemDictionary = feedbackItem as System.Collections.Generic.IDictionary<string, object>;
            if (feedBackItemDictionary != null)
            {
              string feedbackType;
              if (feedBackItemDictionary.TryGetValue("Type", out feedbackType) 
              && feedbackType == systemArchitectureFeedbackItem)
              {
                System.Collections.Generic.IDictionary<string, object> feedbackIdentifier = null;
                string errorMessage;
                // The && chain short-circuits, so an entry without an Identifier or without an
                // ErrorMessageKey is kept.
                if (feedBackItemDictionary.TryGetValue("Identifier", out feedbackIdentifier) 
                && feedbackIdentifier.TryGetValue("ErrorMessageKey", out errorMessage)
                && errorMessage.Equals("ERROR_MESSAGE_SAME_FILE_USED"))
                {
                  toBeRemoved.Add(feedBackItemDictionary);
                  isDirty = true;
                }
              }
            }
          }

          foreach (var remove in toBeRemoved)
          {
            // Each stored reference is the same object taken from the list, so Remove finds and
            // removes that entry.
            feedBackItems.Remove(remove);
          }
        }
      }

      // The isDirty flag avoids rewriting the file when nothing matched.
      if (isDirty)
      {
        this.ScreenMigrator.Write(ValidationFileName, validationDictionary);
      }
    }
  }
}
