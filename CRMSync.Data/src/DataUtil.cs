/*
 * Keeps a fixed list of six lowercase table names and checks whether a given name is one of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CRMSync.Data
{
   public class DataUtil
    {
        public static List<string> TableList = new List<string>();
        public static bool TableListExpection(string tableName)
        {
            // The list is cleared and refilled on every call, so it always holds exactly these six
            // names; the comparison is exact and case-sensitive, so "PessoaFisica" returns false.
            TableListExpection();
            if (TableList.Where(x => x.Equals(tableName)).ToList().Count > 0)
            {
                return true;
            }
            return false;
        }

        public static void TableListExpection()
        {
            TableList.Clear();
            TableList.Add("pessoafisica");
            TableList.Add("pessoafisicacomplementar");
            TableList.Add("pessoajuridica");
            TableList.Add("posse");
            TableList.Add("posselote");
            TableList.Add("arrendamento");
        }
    }
}
