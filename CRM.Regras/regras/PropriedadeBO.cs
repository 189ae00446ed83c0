using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.DAO.utils.Attributes;
using CRM.Entidades.container;
using CRM.Entidades.container.PlanejadorDeAtividades;
using CRM.Entidades.entidades;
using DCEnums = CRM.DAO.utils.DCEnums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Propriedade: the reads and writes the screens make, through PropriedadeDAO.
    /// </summary>
    public partial class PropriedadeBO
    {
        private readonly PropriedadeDAO PropriedadeDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PropriedadeBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            PropriedadeDAO = new PropriedadeDAO(TransactionDB, Controller);
        }

        public Propriedade Get(long IDPropriedade)
        {
            return PropriedadeDAO.Get(IDPropriedade);
        }

        /// <summary>The property; callers holding an optional property id pass it as it is (none: null).</summary>
        public System.Threading.Tasks.Task<Propriedade> GetAsync(long? IDPropriedade)
        {
            return PropriedadeDAO.GetAsync(IDPropriedade.GetValueOrDefault());
        }

        public System.Threading.Tasks.Task<Propriedade> GetPorDescricaoAsync(string descricao)
        {
            return PropriedadeDAO.GetPorDescricaoAsync(descricao);
        }

        public List<Propriedade> GetListPorParceiro(long IDParceiro, long? IDPropriedade = null, bool apenasLocaisAtivos = true, bool apenasLocaisDoUsuarioContexto = true, bool arrendamentoOuPosseVigentes = false, bool IncluirParceiroSuperior = true)
        {
            return PropriedadeDAO.GetListPorParceiro(IDParceiro, IDPropriedade, apenasLocaisAtivos, apenasLocaisDoUsuarioContexto, arrendamentoOuPosseVigentes, IncluirParceiroSuperior);
        }

        public System.Threading.Tasks.Task<List<Propriedade>> GetListPorParceiroAsync(long IDParceiro, long? IDPropriedade, bool apenasLocaisAtivos = true, bool apenasLocaisDoUsuarioContexto = true, bool arrendamentoOuPosseVigentes = false, bool IncluirParceiroSuperior = true, long? idLocal = -1)
        {
            return PropriedadeDAO.GetListPorParceiroAsync(IDParceiro, IDPropriedade, apenasLocaisAtivos, apenasLocaisDoUsuarioContexto, arrendamentoOuPosseVigentes, IncluirParceiroSuperior, idLocal);
        }
    
        /// <summary>
        /// The partner's properties as GetListPorParceiro gives them; with CarregaCidade each
        /// with its city.
        /// </summary>
        public List<Propriedade> GetListPorParceiro(long IDParceiro, long? IDPropriedade, bool apenasLocaisAtivos, bool apenasLocaisDoUsuarioContexto, bool arrendamentoOuPosseVigentes, bool IncluirParceiroSuperior, bool CarregaCidade)
        {
            var Propriedades = PropriedadeDAO.GetListPorParceiro(IDParceiro, IDPropriedade, apenasLocaisAtivos, apenasLocaisDoUsuarioContexto, arrendamentoOuPosseVigentes, IncluirParceiroSuperior);
            if (CarregaCidade)
                CarregaCidadePropriedades(Propriedades);
            return Propriedades;
        }

        public async System.Threading.Tasks.Task<List<Propriedade>> GetListPorParceiroAsync(long IDParceiro, long? IDPropriedade, bool apenasLocaisAtivos, bool apenasLocaisDoUsuarioContexto, bool arrendamentoOuPosseVigentes, bool IncluirParceiroSuperior, long? idLocal, bool CarregaCidade)
        {
            var Propriedades = await PropriedadeDAO.GetListPorParceiroAsync(IDParceiro, IDPropriedade, apenasLocaisAtivos, apenasLocaisDoUsuarioContexto, arrendamentoOuPosseVigentes, IncluirParceiroSuperior, idLocal);
            if (CarregaCidade)
                CarregaCidadePropriedades(Propriedades);
            return Propriedades;
        }

        private void CarregaCidadePropriedades(List<Propriedade> Propriedades)
        {
            var CidadeDAO = new CidadeDAO(TransactionDB, Controller);
            foreach (var Propriedade in Propriedades)
                if (Propriedade.IDCidade > 0)
                    Propriedade.CidadeEntidade = CidadeDAO.Get(Propriedade.IDCidade);
        }
    }
}
