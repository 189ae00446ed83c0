using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem: the reads and writes the screens make, through FluxoDeAtividadeAcompanhamentoAtividadeDAO.
    /// </summary>
    public partial class FluxoDeAtividadeAcompanhamentoAtividadeBO
    {
        private readonly FluxoDeAtividadeAcompanhamentoAtividadeDAO FluxoDeAtividadeAcompanhamentoAtividadeDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public FluxoDeAtividadeAcompanhamentoAtividadeBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            FluxoDeAtividadeAcompanhamentoAtividadeDAO = new FluxoDeAtividadeAcompanhamentoAtividadeDAO(TransactionDB, Controller);
        }

        public List<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem> GetListPorAtividade(long? IDFluxoDeAtividadeAcompanhamento, string Tabela, string Chave , long? IDFluxoDeAtividade, long? IDFluxoDeAtividadeEtapa, long? IDPlantio, string TabelaAtividade = "")
        {
            return FluxoDeAtividadeAcompanhamentoAtividadeDAO.GetListPorAtividade(IDFluxoDeAtividadeAcompanhamento, Tabela, Chave, IDFluxoDeAtividade, IDFluxoDeAtividadeEtapa, IDPlantio, TabelaAtividade);
        }

        /// <summary>
        /// The follow-up's records of the activity table for the stage (and planting), with no
        /// activity-flow filter.
        /// </summary>
        public List<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem> GetListPorAtividade(long? IDFluxoDeAtividadeAcompanhamento, string Tabela, string Chave, long? IDFluxoDeAtividadeEtapa, long? IDPlantio)
        {
            return GetListPorAtividade(IDFluxoDeAtividadeAcompanhamento, Tabela, Chave, null, IDFluxoDeAtividadeEtapa, IDPlantio);
        }

        public List<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem> GetListAreasPlantio(long IDFluxoDeAtividadeAcompanhamento)
        {
            return FluxoDeAtividadeAcompanhamentoAtividadeDAO.GetListAreasPlantio(IDFluxoDeAtividadeAcompanhamento);
        }

        public List<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem> GetListPrePlantio(long IDFluxoDeAtividadeAcompanhamento, long IDFluxoDeAtividadeEtapa)
        {
            return FluxoDeAtividadeAcompanhamentoAtividadeDAO.GetListPrePlantio(IDFluxoDeAtividadeAcompanhamento, IDFluxoDeAtividadeEtapa);
        }

        public List<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem> GetListVistoria(long IDFluxoDeAtividadeAcompanhamento, long IDFluxoDeAtividadeEtapa)
        {
            return FluxoDeAtividadeAcompanhamentoAtividadeDAO.GetListVistoria(IDFluxoDeAtividadeAcompanhamento, IDFluxoDeAtividadeEtapa);
        }

        public bool ExcluirVinculo(long ID, string Tabela)
        {
            return FluxoDeAtividadeAcompanhamentoAtividadeDAO.ExcluirVinculo(ID, Tabela);
        }

        public ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem GetVinculo(long IDFluxoDeAtividadeAcompanhamento, string Tabela, string Chave, long IDChave)
        {
            return FluxoDeAtividadeAcompanhamentoAtividadeDAO.GetVinculo(IDFluxoDeAtividadeAcompanhamento, Tabela, Chave, IDChave);
        }

        public ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem GetVinculoPorAtividade(string Tabela, string Chave, long IDChave)
        {
            return FluxoDeAtividadeAcompanhamentoAtividadeDAO.GetVinculoPorAtividade(Tabela, Chave, IDChave);
        }

        public List<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem> GetAtividadesPorEtapaEAcompanhamento(long IDFluxoDeAtividadeAcompanhamento, long IDEtapa)
        {
            return FluxoDeAtividadeAcompanhamentoAtividadeDAO.GetAtividadesPorEtapaEAcompanhamento(IDFluxoDeAtividadeAcompanhamento, IDEtapa);
        }

        public List<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem> GetListServico(long IDFluxoDeAtividadeAcompanhamento, long IDFluxoDeAtividadeEtapa)
        {
            return FluxoDeAtividadeAcompanhamentoAtividadeDAO.GetListServico(IDFluxoDeAtividadeAcompanhamento, IDFluxoDeAtividadeEtapa);
        }

        public Task<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem> GetVinculoPorAtividadeAsync(string Tabela, string Chave, long IDChave)
        {
            return FluxoDeAtividadeAcompanhamentoAtividadeDAO.GetVinculoPorAtividadeAsync(Tabela, Chave, IDChave);
        }
    
        /// <summary>
        /// Links a record (its id in the column ColunaIDVinculo of the link table Tabela) to the
        /// follow-up flow, unless the link already exists. The link row takes the next id.
        /// </summary>
        public bool InserirVinculo(long idFluxoDeAtividade, long idVinculo, string Tabela, string ColunaIDVinculo)
        {
            var Vinculo = new ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem
            {
                ID = Convert.ToInt32((Controller ?? DralaTraController.Instance).GetNextID(Tabela, "", null, TransactionDB)),
                IDFluxoDeAtividadeAcompanhamento = idFluxoDeAtividade,
                IDChave = idVinculo
            };
            return FluxoDeAtividadeAcompanhamentoAtividadeDAO.GravarVinculoComFluxo(Vinculo, Tabela, ColunaIDVinculo);
        }
    }
}
