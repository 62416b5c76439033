/*
 * JSON shape of the notifier settings: a post URL and rooms whose Id is sent as channel.
 */
using System.Collections.Generic;

namespace MessagePlugin
{
  public class MessagingAppRoom
  {
    public string Name { get; set; }
    public string Id { get; set; }
  }

  public class MessagingAppSettings
  {
    public string Url { get; set; }
    public IList<MessagingAppRoom> Rooms { get; set; }
  }
}
