/*
 * Reads, saves and deletes ITEMCLASSIFICACAOPARCEIRO rows, and checks whether an item reaches any
 * partner through CLASSIFICACAOPARCEIRO, PARCEIROCLASSIFICACAO and PARCEIROCLASSIFICACAOPARCEIRO.
 * Each method opens and disposes its own query on TransactionDB. Excluir deletes by id without
 * checking links itself; VerificarSejaRelacionado is a separate read that reports them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ItemClassificacaoParceiroDAO : AbstractDAO<ItemClassificacaoParceiro>
    {
        public ItemClassificacaoParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Busca os itens de classificacao do IDClassificacaoParciero
        /// </summary>
        public async Task<ItemClassificacaoParceiro> GetByIDClassificacaoParceciroAsync(long IDClassificacaoParceiro)
        {
            // Starts from the CLASSIFICACAOPARCEIRO row and follows its
            // IDITEMCLASSIFICACAOPARCEIRO back to the single item it points at.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The ICP alias is passed because CLASSIFICACAOPARCEIRO also has an
                // IDITEMCLASSIFICACAOPARCEIRO column, so unqualified names could clash.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("ICP")} 
                    FROM ITEMCLASSIFICACAOPARCEIRO ICP
                        INNER JOIN CLASSIFICACAOPARCEIRO CP ON CP.IDITEMCLASSIFICACAOPARCEIRO = ICP.IDITEMCLASSIFICACAOPARCEIRO
                    WHERE CP.IDCLASSIFICACAOPARCEIRO = @IDCLASSIFICACAOPARCEIRO";
                oSQL.ParamByName["IDCLASSIFICACAOPARCEIRO"] = IDClassificacaoParceiro;
                return await oSQL.OpenFirstOrDefaultAsync<ItemClassificacaoParceiro>(false);
            }
        }

        /// <summary>
        /// Returns true on every call that gets past SaveChanges. A failure surfaces as an
        /// exception, never as false.
        /// </summary>
        public bool Salvar(ItemClassificacaoParceiro itemClassificacaoParceiro)
        {
            SaveChanges(itemClassificacaoParceiro);

            return true;
        }

        public async Task<List<ItemClassificacaoParceiro>> GetByListAsync(long[] ListIDItemClassificacaoParceiro)
        {
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The ids are written into the text with ', ', so [4, 9] becomes IN (4, 9). The
                // array needs at least one element, since an empty one yields IN ().
                oSQL.SQL = $"SELECT {GetStringPersistableAttributes()} FROM ITEMCLASSIFICACAOPARCEIRO WHERE IDITEMCLASSIFICACAOPARCEIRO IN ({String.Join(", ", ListIDItemClassificacaoParceiro)})";
                return await oSQL.OpenAsync<ItemClassificacaoParceiro>(false);
            }
        }

        public List<ItemClassificacaoParceiro> GetList()
        {
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The helper builds a SELECT with no WHERE, so every item is returned.
                oSQL.SQL = PreparaSQLGetListItemClassificacaoParceiro();
                return oSQL.Open<ItemClassificacaoParceiro>();
            }
        }

        private string PreparaSQLGetListItemClassificacaoParceiro()
        {
            return $"SELECT {GetStringPersistableAttributes()} FROM ITEMCLASSIFICACAOPARCEIRO";
        }
        public bool Excluir(long IDItemClassificacaoParceiro)
        {
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "DELETE FROM ITEMCLASSIFICACAOPARCEIRO WHERE IDITEMCLASSIFICACAOPARCEIRO = @IDITEMCLASSIFICACAOPARCEIRO";
                oSQL.ParamByName["IDITEMCLASSIFICACAOPARCEIRO"] = IDItemClassificacaoParceiro;
                // True only when ExecSQL returns exactly 1; any other result gives false.
                return oSQL.ExecSQL() == 1;
            }
        }

        public bool VerificarSejaRelacionado(long IDItemClassificacaoParceiro)
        {
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Each PARCEIROCLASSIFICACAOPARCEIRO that reaches the item yields one row of 1.
                // Only the size of the list is inspected.
                oSQL.SQL = 
                @"SELECT 1 
                                FROM PARCEIROCLASSIFICACAOPARCEIRO PCP
                                INNER JOIN PARCEIROCLASSIFICACAO PC ON PCP.IDPARCEIROCLASSIFICACAOPARCEIRO = PC.IDPARCEIROCLASSIFICACAOPARCEIRO
                                INNER JOIN CLASSIFICACAOPARCEIRO CP ON PC.IDCLASSIFICACAOPARCEIRO = CP.IDCLASSIFICACAOPARCEIRO
                                WHERE CP.IDITEMCLASSIFICACAOPARCEIRO = @IDITEMCLASSIFICACAOPARCEIRO";
                oSQL.ParamByName["IDITEMCLASSIFICACAOPARCEIRO"] = IDItemClassificacaoParceiro;
                // Returns true when the join finds no row and false as soon as at least one link
                // exists.
                return oSQL.Open<int>().Count == 0;
            }
        }
    }
}
