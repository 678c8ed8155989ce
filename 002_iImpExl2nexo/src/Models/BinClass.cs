/*
 * Collects the string form of each public property value of an object, skipping values that format
 * as empty; if reading properties throws, it returns whatever was gathered so far.
 */
using System.Collections.Generic;

namespace i_ImpExl2nexo.Models
{
  public class BinClass
  {
    public List<string> DajWartosciObiektuJakoListaString(object obj)
    {
      List<string> stringList = new List<string>();
      try
      {
        foreach (System.Reflection.PropertyInfo property in obj.GetType().GetProperties())
        {
          string wartosc = string.Format("{0}", property.GetValue(obj, null));
          if (!string.IsNullOrEmpty(wartosc))
            stringList.Add(wartosc);
        }
      }
      catch
      {
      }
      return stringList;
    }
  }
}
