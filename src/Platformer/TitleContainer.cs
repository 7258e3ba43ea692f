/*
 * Loads a text resource by path and returns its contents as a UTF-8 byte stream rewound to the
 * start.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Platformer
{
  public class TitleContainer
  {
    public TitleContainer()
    {
    }

    internal static Stream OpenStream(string path)
    {
      MemoryStream ms = new MemoryStream();

      try
      {
        // Resources.Load takes forward-slash paths without an extension.
        path = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path));
        path = path.Replace("\\", "/");

        TextAsset txt = (TextAsset)Resources.Load(path);

        UTF8Encoding encoding = new UTF8Encoding();
        byte[] data = encoding.GetBytes(txt.text);
        ms.Write(data, 0, data.Length);
        ms.Position = 0;
      }
      catch (Exception e)
      {
        // On failure, such as a missing resource, the message is logged and the empty stream is
        // returned.
        Debug.Log(e.Message);
      }
      return ms;
    }
  }
}
