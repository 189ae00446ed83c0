using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over TipoDeAtendimento: the reads and writes the screens make, through TipoDeAtendimentoDAO.
    /// </summary>
    public partial class TipoDeAtendimentoBO
    {
        private readonly TipoDeAtendimentoDAO TipoDeAtendimentoDAO;

        public TipoDeAtendimentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            TipoDeAtendimentoDAO = new TipoDeAtendimentoDAO(TransactionDB, Controller);
        }

        public Task<TipoDeAtendimento> GetAsync(long IDTipoDeAtendimento)
        {
            return TipoDeAtendimentoDAO.GetAsync(IDTipoDeAtendimento);
        }

        public Task<List<TipoDeAtendimento>> GetByListTipoAtendimentoSSSolicitacaoAsync()
        {
            return TipoDeAtendimentoDAO.GetByListTipoAtendimentoSSSolicitacaoAsync();
        }

        public Task<List<TipoDeAtendimento>> GetListAtivosAsync()
        {
            return TipoDeAtendimentoDAO.GetListAtivosAsync();
        }
    }
}
