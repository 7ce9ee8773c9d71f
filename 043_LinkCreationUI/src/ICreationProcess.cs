/*
 * Declares a link-creation process: it holds a LinkFactory and an auto-create flag, and raises
 * text messages plus link-created, creation-request and cancellation events.
 */
using System;
using JaldeMex.SymbolSharing;

namespace LinkCreationUI
{
	public delegate void NotifyMessageEventHandler(string Message);

  public interface ICreationProcess
  {
    LinkFactory TheLinkFactory { get; set; }
    bool AutoCreateTheLink { get; set; }

    event NotifyMessageEventHandler NotifyMessage;

    event EventHandler OnLinkCreated;
    event EventHandler OnLinkCreationRequest;
    event EventHandler OnLinkCreationCancelled;
  }
}
