/*
 * Builds a result field name from an entity's type and IdSync. For a type named Item, IdSync 12
 * gives result_Item_12 and IdSync -5 gives result_Item__5: the minus sign becomes an extra
 * underscore, since GraphQL names do not allow '-'.
 */
using System;
using System.Text;
using CRM.Entidades.sincronizador;

namespace CRMSync.Common.GraphQL
{
    public class ResultBuilder
    {
        public static string GetResultFieldName(SyncEntity syncEntity)
        {
            string idSync = syncEntity.IdSync.ToString();
            var result = new StringBuilder();
            result.Append("result_");
            result.Append(syncEntity.GetType().Name);
            result.Append("_");
            if(idSync.Length > 1 && idSync.StartsWith("-"))
            {
                result.Append("_");
                result.Append(idSync.Substring(1, idSync.Length - 1));
            }
            else
                result.Append(idSync);
            return result.ToString();
        }
    }
}
