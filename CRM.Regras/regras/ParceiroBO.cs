using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.container.PlanejadorDeAtividades;
using CRM.Entidades.entidades;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Parceiro: the reads and writes the screens make, through ParceiroDAO.
    /// </summary>
    public partial class ParceiroBO
    {
        private readonly ParceiroDAO ParceiroDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public ParceiroBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            ParceiroDAO = new ParceiroDAO(TransactionDB, Controller);
        }

        public Task<List<Parceiro>> GetByListParceiroSSolicitacaoAsync()
        {
            return ParceiroDAO.GetByListParceiroSSolicitacaoAsync();
        }

        public Task<List<Parceiro>> BuscaParceiroServicoLeiDoBemAsync(List<long> Carteira, DateTime DataSaida, DateTime? DataChegada, string ilike)
        {
            return ParceiroDAO.BuscaParceiroServicoLeiDoBemAsync(Carteira, DataSaida, DataChegada, ilike);
        }

        /// <summary>
        /// The partner's logo image (IMAGEMLOGO, kept as base64 text); null when it has none or the
        /// text is no image data.
        /// </summary>
        public byte[] GetParceiroLogo(long IDParceiro)
        {
            var logo = ParceiroDAO.GetParceiroLogo(IDParceiro)?.Imagemlogo;
            if (string.IsNullOrWhiteSpace(logo))
                return null;
            try
            {
                return System.Convert.FromBase64String(logo);
            }
            catch (System.FormatException)
            {
                return null;
            }
        }

        public List<Parceiro> GetParceirosNaoVencidos(long? IDGrupoEmpresarial = null, bool SomenteAtivos = true, string Nome = "", int QuantidadeRetorno = 0, long? IDParceiro = null)
        {
            return ParceiroDAO.GetParceirosNaoVencidos(IDGrupoEmpresarial, SomenteAtivos, Nome, QuantidadeRetorno, IDParceiro);
        }

        public List<Parceiro> GetParceiroCarteiraUsuario(long IDUsuario)
        {
            return ParceiroDAO.GetParceiroCarteiraUsuario(IDUsuario);
        }

        public List<Parceiro> GetListParceirosComDataVencida()
        {
            return ParceiroDAO.GetListParceirosComDataVencida();
        }

        public Parceiro GetPorIDParceiroEPorIDParceiroSuperior(long IDParceiro, long IDParceiroSuperior)
        {
            return ParceiroDAO.GetPorIDParceiroEPorIDParceiroSuperior(IDParceiro, IDParceiroSuperior);
        }

        /// <summary>The partners with Lei do Bem services of the user's wallet in the trip's period.</summary>
        public Task<List<Parceiro>> BuscaParceiroServicoLeiDoBemAsync(long IDUsuario, DateTime DataSaida, DateTime? DataChegada, string ilike)
        {
            return BuscaParceiroServicoLeiDoBemAsync(new List<long> { IDUsuario }, DataSaida, DataChegada, ilike);
        }
    }
}
