/*
 * Sends a chosen message to a room of an external messaging service over HTTP. Init loads the URL
 * and room list from a JSON settings file in the editor data folder. Notify shows a dialog with
 * the message and room names, and once it is accepted POSTs a JSON payload for the picked room to
 * the configured URL. Without loaded settings Notify returns false at once.
 */
using System;
using System.Collections.Generic;
using BelraLor;
using AlnoTix;
using Newtonsoft.Json;
using System.Net;
using System.IO;

namespace MessagePlugin
{
  internal class MessagingAppNotifier
  {
    private MessagingAppSettings m_MessagingAppSettings;

    public bool Init()
    {
      // A missing or unparseable file leaves the settings null and returns false.
      string settingsPath = BelraLor.Path.Combine(AlnoTix.ToolFramework.Instance.EditorDataPath, "slack.json");

      if( BelraLor.IO.File.Exists((BelraLor.Path)settingsPath) )
      {
        try
        {
          m_MessagingAppSettings = JsonConvert.DeserializeObject<MessagingAppSettings>( BelraLor.IO.File.ReadAllText((BelraLor.Path)settingsPath) );
          return true;
        }
        catch( Exception )
        {
          return false;
        }
      }
      else
      {
        return false;
      }
    }

    private static string EscapeJson( string value )
    {
      // JsonConvert.ToString yields a quoted JSON literal; dropping the outer quotes leaves
      // escaped text to splice into the payload, e.g. a"b becomes a\"b. Null becomes an empty
      // string.
      string quoted = JsonConvert.ToString(value ?? "");
      return quoted.Substring(1, quoted.Length - 2);
    }

    public bool Notify( MessageItem msg )
    {
      if (m_MessagingAppSettings == null || msg == null || msg.FullMessage == null)
      {
        return false;
      }

      NotifyMessagingAppForm notifyForm = new NotifyMessagingAppForm();
      notifyForm.Control.MessageText = msg.FullMessage;
      // The text as shown, to tell afterwards whether the user changed it.
      string shownText = notifyForm.Control.MessageText;
      
      List<string> roomNames = new List<string>();
      foreach (MessagingAppRoom room in m_MessagingAppSettings.Rooms)
      {
        roomNames.Add(room.Name);
      }

      notifyForm.Control.AddRooms(roomNames);
      // Blocks until the dialog closes; anything but an accepted dialog ends in false.
      notifyForm.ShowDialog();

      if (notifyForm.Accepted == true)
      {
        try
        {
          MessagingAppRoom targetRoom = null;
          // The first room whose name matches the dialog's choice is used; no match posts an error
          // and returns false.
          foreach (MessagingAppRoom room in m_MessagingAppSettings.Rooms)
          {
            if (room.Name == notifyForm.Control.SelectedRoom)
            {
              targetRoom = room;
              break;
            }
          }

          if (targetRoom == null)
          {
            AlnoTix.ToolFramework.Instance.MessageService.PostErrorMessage( "Sending message failed!" );
            return false;
          }
          
          string url = m_MessagingAppSettings.Url;

          HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
          request.Timeout = 5000;
          request.Method = "POST";
          request.ContentType = "application/json";

          string text = "Message from " + Environment.MachineName;
          // The message itself is posted, or the dialog's text when the user changed it.
          string messageText = notifyForm.Control.MessageText == shownText ? msg.Message : notifyForm.Control.MessageText;
          // ExtraInfo is HTML-encoded first, then JSON-escaped, so e.g. a < in it arrives as &lt;.
          string extraInfoText = System.Net.WebUtility.HtmlEncode( msg.ExtraInfo );
          extraInfoText = EscapeJson(extraInfoText);

          // Errors and warnings get their own colour code; every other type keeps the default.
          string color = "#888888";
          if( msg.Type == EMessageType.Error )
          {
            color = "ff0000";
          }
          else if(msg.Type == EMessageType.Warning)
          {
            color = "ffff00";
          }

          // The channel is the room's Id; the attachment carries the message text, the type name
          // as a short field and the extra info.
          string json = "{\"channel\":\"" + targetRoom.Id + "\"" +
                        ", \"text\":\"" + text + "\"" + 
                        ", \"attachments\": [ {\"fallback\": \"Editor Message\", \"color\":\"" + color + "\"" +
                        ",\"fields\":[{ \"title\":\"Message\", \"value\": \"" + EscapeJson(messageText) + "\"}" + 
                        ", { \"title\":\"Type\", \"short\": true, \"value\": \"" + msg.Type.ToString() + "\"}" + 
                        ", { \"title\":\"Extra Info\", \"value\": \"" + extraInfoText + "\"} ]} ]}";
          using (var streamWriter = new StreamWriter(request.GetRequestStream()))
          {
            streamWriter.Write(json);
            streamWriter.Flush();
            streamWriter.Close();
          }

          try
          {
            // The response is awaited on a callback and disposed; a WebException there is ignored,
            // so true only means the body was written, not that the server accepted it.
            request.BeginGetResponse((x) =>
            {
              try
              {
                using( var httpResponse = (HttpWebResponse)request.EndGetResponse(x) )
                {

                }
              }
              catch (WebException)
              {
              }
            }, null );

          }
          catch (WebException ex)
          {
            AlnoTix.ToolFramework.Instance.MessageService.PostErrorMessage("Sending message failed! " + ex.Message);

            return false;
          }

        }
        catch (Exception ex)
        {
          AlnoTix.ToolFramework.Instance.MessageService.PostErrorMessage( "Sending message failed! " + ex.Message );
          return false;
        }

        return true;
      }

      return false;
    }
  }
}
