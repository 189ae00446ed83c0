/*
 * Turns a flat list of FlatObject items, linked by ParentId, into a tree of RecursiveObject nodes,
 * and walks such a tree depth first. FillRecursive picks the items under one parent id and calls
 * itself with each item's Id to build that item's children.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    public class Recursion
    {

        public static void DumpTreeRootNode(RecursiveObject rootNode, int level)
        {
            if (rootNode != null)
            {
                WriteFormattedValue(rootNode.Id.ToString(), level);
                // Each child's whole subtree is visited before its next sibling.
                foreach (RecursiveObject childRule in rootNode.Children)
                {
                    DumpTreeRootNode(childRule, ++level);
                }
            }
        }

        static void WriteFormattedValue(string value, int level)
        {
            value = value.PadLeft(level, '.');
        }


        /// <summary>
        /// Example: items (1, parent 0) and (2, parent 1) with parentId 0 give one node 1 whose
        /// Children holds node 2; node 2 gets an empty list because no item has parent 2.
        /// </summary>
        public static List<RecursiveObject> FillRecursive(List<FlatObject> flatObjects, decimal parentId)
        {
            return
                (from x in flatObjects
                 where x.ParentId.Equals(parentId)
                 select new RecursiveObject
                 {
                     Id = x.Id,
                     ParentId = x.ParentId,
                     Descricao = x.Descricao,
                     Children = Recursion.FillRecursive(flatObjects, x.Id)
                 }).ToList();
        }


    }


    public class FlatObject
    {
        public long Id { get; set; }
        public decimal ParentId { get; set; }
        public string Descricao { get; set; }
        public FlatObject(long id, int parentId)
        {
            this.Id = id; this.ParentId = parentId;
        }

        public FlatObject()
        {

        }
    }

    public class RecursiveObject
    {
        public long Id { get; set; }
        public decimal ParentId { get; set; }
        public string Descricao { get; set; }
        public List<RecursiveObject> Children { get; set; }
    }
}
