using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The company's machinery settings, kept in CONFIGURACOES: NIVEL_MAQUINARIO_PAI (the levels
    /// above the machine, nearest first, comma separated: 1 group, 2 brand, 3 line, 4 family)
    /// and NIVEIS_MAQUINA (the levels in use, all four when nothing is set); the grouping level
    /// carries the levels in use.
    /// </summary>
    public class ConfiguradorGeralDeMaquinarioBO
    {
        private readonly ConfiguracoesDAO ConfiguracoesDAO;

        public ConfiguradorGeralDeMaquinarioBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguracoesDAO = new ConfiguracoesDAO(TransactionDB, Controller);
        }

        public Task<ConfiguradorGeralDeMaquinario> GetEntidadeAsync()
        {
            return Task.Run(() =>
            {
                var Niveis = (ConfiguracoesDAO.GetValorConfiguracao("NIVEL_MAQUINARIO_PAI") ?? "1")
                    .Split(',').Select(n => int.TryParse(n.Trim(), out int Nivel) ? Nivel : 0).Where(n => n > 0)
                    .Select(Maquina.NivelMaquinario.PorNivel).ToList();
                var EmUso = (ConfiguracoesDAO.GetValorConfiguracao("NIVEIS_MAQUINA") ?? "1,2,3,4")
                    .Split(',').Select(n => int.TryParse(n.Trim(), out int Nivel) ? Nivel : 0).ToList();
                var Grupo = new Maquina.NivelMaquinario(1, "Grupo")
                {
                    NivelMaquinaGrupo = EmUso.Contains(1) ? 1 : (int?)null,
                    NivelMaquinaMarca = EmUso.Contains(2) ? 2 : (int?)null,
                    NivelMaquinaLinha = EmUso.Contains(3) ? 3 : (int?)null,
                    NivelMaquinaFamilia = EmUso.Contains(4) ? 4 : (int?)null
                };
                return new ConfiguradorGeralDeMaquinario
                {
                    NivelMaquinarioPai = Niveis.Count > 0 ? Niveis : new System.Collections.Generic.List<Maquina.NivelMaquinario> { Maquina.NivelMaquinario.Grupo },
                    NivelMaquinaGrupo = Grupo
                };
            });
        }
    }

    /// <summary>
    /// The machinery settings of an order configurator: MODELO_ESPECIE_RESUMIDO in CONFIGURACOES
    /// (the ModeloEspecieResumido value; empty = not summarised).
    /// </summary>
    public class ConfiguradorGeralDePedidoMaquinarioBO
    {
        private readonly ConfiguracoesDAO ConfiguracoesDAO;

        public ConfiguradorGeralDePedidoMaquinarioBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguracoesDAO = new ConfiguracoesDAO(TransactionDB, Controller);
        }

        public Task<ConfiguradorGeralDePedidoMaquinario> GetEntidadeAsync(long IDConfiguradorGeralDePedido)
        {
            return Task.Run(() => new ConfiguradorGeralDePedidoMaquinario
            {
                IDConfiguradorGeralDePedido = IDConfiguradorGeralDePedido,
                ModeloEspecieResumido = int.TryParse(ConfiguracoesDAO.GetValorConfiguracao("MODELO_ESPECIE_RESUMIDO"), out int Modelo) ? Modelo : (int?)null
            });
        }
    }
}
