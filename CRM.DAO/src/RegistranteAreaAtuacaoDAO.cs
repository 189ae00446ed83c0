/*
 * Stores and reads the area-of-activity rows of registrants (table REGISTRANTEAREAATUACAO) through
 * AbstractDAO. Reads build SQL on an ISQLQuery bound to the DAO's TransactionDB. On save, the id,
 * the creating user and the business group are taken from Controller and Contexto, but only for
 * new records.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Linq;

namespace CRM.DAO.dao
{
    public class RegistranteAreaAtuacaoDAO : AbstractDAO<RegistranteAreaAtuacao>
    {
        private readonly int LimitResultados;

        public RegistranteAreaAtuacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller)
        {
            this.LimitResultados = LimitResultados;
        }


        /// <summary>
        /// An id of -1 marks a new record, which receives the next id for its table name plus the
        /// current user and business group. Any other id keeps its stored values and goes straight
        /// to SaveChanges.
        /// </summary>
        public void Salvar(RegistranteAreaAtuacao RegistranteAreaAtuacao)
        {
            if (RegistranteAreaAtuacao.IDRegistranteAreaAtuacao == -1)
            {
                RegistranteAreaAtuacao.IDRegistranteAreaAtuacao = Controller.GetNextID(RegistranteAreaAtuacao.__TableName);
                RegistranteAreaAtuacao.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                RegistranteAreaAtuacao.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
            }

            SaveChanges(RegistranteAreaAtuacao);
        }

        /// <summary>
        /// Deletes by primary key through the base Remove.
        /// </summary>
        public void Excluir(long IDRegistranteAreaAtuacao)
        {
            Remove(IDRegistranteAreaAtuacao);
        }

        /// <summary>
        /// Returns every row of one registrant, with the columns prefixed by the alias RA.
        /// </summary>
        public List<RegistranteAreaAtuacao> GetByIDRegistrante(long IDRegistrante)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("RA") + " FROM REGISTRANTEAREAATUACAO RA WHERE RA.IDREGISTRANTE = @IDREGISTRANTE";
                oSQL.ParamByName["IDRegistrante"] = IDRegistrante;
                return oSQL.Open<RegistranteAreaAtuacao>();
            }
        }

        public List<RegistranteAreaAtuacao> GetListByListIDRegistrante(List<long> ListIDRegistrante)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The ids are joined into the text; an empty list returns an empty result
                // before any query is built.
                if (ListIDRegistrante.Count == 0)
                    return new List<RegistranteAreaAtuacao>();
                // The ids are joined with commas; for example, [3, 7] gives IN(3,7).
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("RA") + @" 
                                FROM REGISTRANTEAREAATUACAO RA 
                                WHERE RA.IDREGISTRANTE IN(" + String.Join(",", ListIDRegistrante) + ")";

                return oSQL.Open<RegistranteAreaAtuacao>();
            }
        }
    }
}
