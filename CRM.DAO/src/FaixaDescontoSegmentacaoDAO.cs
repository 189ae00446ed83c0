/*
 * Reads, saves and removes discount ranges by segmentation (FAIXADESCONTOSEGMENTACAO). Loading one
 * row, saving and deleting are passed to the AbstractDAO helpers.
 */
using System.Collections.Generic;

using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{

    public class FaixaDescontoSegmentacaoDAO : AbstractDAO<FaixaDescontoSegmentacao>
    {
        public FaixaDescontoSegmentacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public FaixaDescontoSegmentacao Get(long IDFaixaDescontoSegmentacao)
        {
            return GetGeneric(IDFaixaDescontoSegmentacao);
        }

        /// <summary>
        /// Returns every range of the given process stage, with no ordering.
        /// </summary>
        public List<FaixaDescontoSegmentacao> GetListByIDEtapaProcesso(long IDEtapaProcesso)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} FROM FAIXADESCONTOSEGMENTACAO WHERE IDETAPAPROCESSO = @IDETAPAPROCESSO";
                oSQL.ParamByName["IDETAPAPROCESSO"] = IDEtapaProcesso;

                return oSQL.Open<FaixaDescontoSegmentacao>();
            }
        }

        /// <summary>
        /// An ID of -1 marks a record that has not been stored yet; it gets the next key for this
        /// table from Controller before SaveChanges. Any other ID is passed on unchanged, so new
        /// records need -1 to receive a key.
        /// </summary>
        public void Salvar(FaixaDescontoSegmentacao FaixaDescontoSegmentacao)
        {
            if (FaixaDescontoSegmentacao.IDFaixaDescontoSegmentacao == -1)
            {
                FaixaDescontoSegmentacao.IDFaixaDescontoSegmentacao = Controller.GetNextID("FAIXADESCONTOSEGMENTACAO");
            }

            SaveChanges(FaixaDescontoSegmentacao);
        }

        public void Excluir(long IDFaixaDescontoSegmentacao)
        {
            Remove(IDFaixaDescontoSegmentacao);
        }
    }

}
