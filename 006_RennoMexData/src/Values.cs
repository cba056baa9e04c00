/*
 * A marker interface lets lists with differing element types share one collection.
 */
namespace RennoMex.Data
{
   using System.Collections.Generic;
   public interface IValueList 
   {
   }

   public class ValueList<T>:IValueList
   {
       List<T> values;
       public ValueList()
       {
           this.values = new List<T>();
       }
   }
}
