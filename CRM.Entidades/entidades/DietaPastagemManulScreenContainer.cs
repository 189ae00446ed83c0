using System.Collections.Generic;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// What the manual-pasture diet screen shows for a pasture product in a year, month by month
    /// (1 to 12): months with no pre-pasture record, months the pasture does not produce, and for
    /// the others the production still free for this diet.
    /// </summary>
    public class DietaPastagemManulScreenContainer
    {
        public List<int> CamposSemProducao { get; set; } = new List<int>();
        public List<int> CamposSemProducaoPastagem { get; set; } = new List<int>();
        public Dictionary<int, decimal> ProducaoValor { get; set; } = new Dictionary<int, decimal>();
    }
}
