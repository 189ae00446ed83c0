/*
 * Data access for CLASSIFICACAOPARCEIRO rows, which link a partner (IDPARCEIRO) to a
 * classification item (IDITEMCLASSIFICACAOPARCEIRO). Rows can be listed by item, by partner, or by
 * a batch of ids. They can be deleted one at a time or all rows of an item at once, and saving
 * goes to the AbstractDAO base. In the two list methods an id of -1 means "no filter".
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ClassificacaoParceiroDAO : AbstractDAO<ClassificacaoParceiro>
    {
        public ClassificacaoParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// Returns true once SaveChanges returns. It has no false path of its own.
        /// </summary>
        public bool Salvar(ClassificacaoParceiro classificacaoParceiro)
        {
            SaveChanges(classificacaoParceiro);

            return true;
        }

        /// <summary>
        /// Pass -1 to get every row in the table, not just those of one item.
        /// </summary>
        public List<ClassificacaoParceiro> GetPorIDItemClassificaoParceiro(long IDItemClassificacaoParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListClassificacaoParceiro(oSQL, IDItemClassificacaoParceiro);

                return oSQL.Open<ClassificacaoParceiro>();
            }
        }

        /// <summary>
        /// Pass -1 to get every row in the table, not just those of one partner.
        /// </summary>
        public List<ClassificacaoParceiro> GetPorIDParceiro(long IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListClassificacaoParceiroPorIDPArceiro(oSQL, IDParceiro);

                return oSQL.Open<ClassificacaoParceiro>();
            }
        }

        /// <summary>
        /// The ids are written into the IN list as literal numbers separated by ", ". For example
        /// {1, 5} gives IN (1, 5).
        /// </summary>
        public async Task<List<ClassificacaoParceiro>> GetByListAsync(long[] ListIDClassificacaoParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} FROM CLASSIFICACAOPARCEIRO WHERE IDCLASSIFICACAOPARCEIRO IN ({string.Join(", ", ListIDClassificacaoParceiro)})";

                return await oSQL.OpenAsync<ClassificacaoParceiro>(false);
            }
        }

        /// <summary>
        /// The parameter is set even when the WHERE clause is left out for -1. In that case the
        /// query simply does not refer to it.
        /// </summary>
        private void PreparaSQLGetListClassificacaoParceiroPorIDPArceiro(ISQLQuery oSQL, long IDParceiro)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} FROM CLASSIFICACAOPARCEIRO";

            if (IDParceiro != -1)
            {
                oSQL.SQL += " WHERE IDPARCEIRO = @IDPARCEIRO";
            }

            oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
        }

        /// <summary>
        /// Same -1 rule as the partner variant, applied to the classification item column.
        /// </summary>
        private void PreparaSQLGetListClassificacaoParceiro(ISQLQuery oSQL, long IDItemClassificacaoParceiro)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} FROM CLASSIFICACAOPARCEIRO";

            if (IDItemClassificacaoParceiro != -1)
            {
                oSQL.SQL += " WHERE IDITEMCLASSIFICACAOPARCEIRO = @IDITEMCLASSIFICACAOPARCEIRO";
            }

            oSQL.ParamByName["IDITEMCLASSIFICACAOPARCEIRO"] = IDItemClassificacaoParceiro;
        }

        /// <summary>
        /// Removes every row linked to the item. It returns true only when exactly one row was
        /// deleted, so deleting zero or several rows both give false, even though those deletes
        /// still happen.
        /// </summary>
        public bool ExcluirPorIDItemClassificacaoParceiro(long IDItemClassificacaoParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"DELETE FROM CLASSIFICACAOPARCEIRO WHERE IDITEMCLASSIFICACAOPARCEIRO = @IDITEMCLASSIFICACAOPARCEIRO";

                oSQL.ParamByName["IDITEMCLASSIFICACAOPARCEIRO"] = IDItemClassificacaoParceiro;

                return oSQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Returns true only when exactly one row with this id was deleted. A missing id gives
        /// false.
        /// </summary>
        public bool Excluir(long IDClassificacaoParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"DELETE FROM CLASSIFICACAOPARCEIRO WHERE IDCLASSIFICACAOPARCEIRO = @IDCLASSIFICACAOPARCEIRO";

                oSQL.ParamByName["IDCLASSIFICACAOPARCEIRO"] = IDClassificacaoParceiro;

                return oSQL.ExecSQL() == 1;
            }
        }
    }
}
