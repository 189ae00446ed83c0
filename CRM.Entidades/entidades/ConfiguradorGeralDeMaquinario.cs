using System.Collections.Generic;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// The machinery settings of the company: the levels above the machine (parents, first the
    /// nearest) and the level that groups machines.
    /// </summary>
    public class ConfiguradorGeralDeMaquinario
    {
        public List<Maquina.NivelMaquinario> NivelMaquinarioPai { get; set; } = new List<Maquina.NivelMaquinario>();
        public Maquina.NivelMaquinario NivelMaquinaGrupo { get; set; }
    }

    /// <summary>
    /// The machinery settings of an order configurator: how species/models are summarised
    /// (ModeloEspecieResumido, null = not summarised).
    /// </summary>
    public class ConfiguradorGeralDePedidoMaquinario
    {
        public long IDConfiguradorGeralDePedido { get; set; }
        public int? ModeloEspecieResumido { get; set; }
    }
}
