using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// An entity a screen keeps in a list it edits: Excluido marks one removed in the screen
    /// before the list is saved (not a column).
    /// </summary>
    public abstract class EntityControle : SyncEntity
    {
        [NotMapped]
        public bool Excluido { get; set; }
    }
}
