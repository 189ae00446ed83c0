using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Entity = CRM.Entidades.entidades;
using Parceiro = CRM.Entidades.entidades.Parceiro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Filial: the reads and writes the screens make, through FilialDAO.
    /// </summary>
    public partial class FilialBO
    {
        private readonly FilialDAO FilialDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public FilialBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            FilialDAO = new FilialDAO(TransactionDB, Controller, LimitResultados);
        }

        public Filial Get(long IDFilial)
        {
            return FilialDAO.Get(IDFilial);
        }

        public Task<Filial> GetAsync(long IDFilial)
        {
            return FilialDAO.GetAsync(IDFilial);
        }

        public Task<List<Filial>> GetFiliaisDaEmpresaDoUsuarioPorEmbalagemAsync(decimal? embalagem, bool somenteCentrosDistribuicao = true, bool somenteFiliaisComTabelaDePreco = true)
        {
            return FilialDAO.GetFiliaisDaEmpresaDoUsuarioPorEmbalagemAsync(embalagem, somenteCentrosDistribuicao, somenteFiliaisComTabelaDePreco);
        }

        public List<Filial> GetFiliaisVinculadasAoUsuario(long IDUsuario)
        {
            return FilialDAO.GetFiliaisVinculadasAoUsuario(IDUsuario);
        }

        public Task<List<Filial>> GetFiliaisVinculadasAoUsuarioAsync(long IDUsuario, long? IDFilial = null)
        {
            return FilialDAO.GetFiliaisVinculadasAoUsuarioAsync(IDUsuario, IDFilial);
        }

        public Task<List<Filial>> GetListFiliaisDaEmpresaDoUsuario(long IDUsuario, long IDEmpresa)
        {
            return FilialDAO.GetListFiliaisDaEmpresaDoUsuario(IDUsuario, IDEmpresa);
        }
    }
}
