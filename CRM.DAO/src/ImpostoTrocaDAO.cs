/*
 * Finds the active ImpostoTroca row for one federative unit and one crop, in blocking and
 * Task-returning form. Both methods select the entity's persisted columns under the alias IT and
 * bind the two IDs as named parameters. Each keeps the first row, or the default when none
 * matches.
 */
using System;
using System.Dynamic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ImpostoTrocaDAO : AbstractDAO<ImpostoTroca>
    {
        public ImpostoTrocaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { 
        }
        public ImpostoTroca GetImpostoTrocaByLocalFatoramentoECultura(long IDUnidadeFederativa, long IDCultura)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("IT") + @"
                                FROM IMPOSTOTROCA IT
                                WHERE IT.IDUNIDADEFEDERATIVA = @IDUNIDADEFEDERATIVA
                                AND IT.IDCULTURA = @IDCULTURA
                                AND IT.ATIVO = 1";
                // Parameters are bound by name, so their order here need not follow their place in
                // the SQL.
                oSQL.ParamByName["IDCULTURA"] = IDCultura;
                oSQL.ParamByName["IDUNIDADEFEDERATIVA"] = IDUnidadeFederativa;
                return oSQL.OpenFirstOrDefault<ImpostoTroca>();
            }
        }

        /// <summary>
        /// Runs the same query as the blocking method. The two share no prepare method, so a change
        /// to one must be repeated in the other.
        /// </summary>
        public async Task<ImpostoTroca> GetImpostoTrocaByLocalFatoramentoECulturaAsync(long IDUnidadeFederativa, long IDCultura)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("IT") + @"
                                FROM IMPOSTOTROCA IT
                                WHERE IT.IDUNIDADEFEDERATIVA = @IDUNIDADEFEDERATIVA
                                AND IT.IDCULTURA = @IDCULTURA
                                AND IT.ATIVO = 1";
                oSQL.ParamByName["IDCULTURA"] = IDCultura;
                oSQL.ParamByName["IDUNIDADEFEDERATIVA"] = IDUnidadeFederativa;
                return await oSQL.OpenFirstOrDefaultAsync<ImpostoTroca>();
            }
        }
    }
}
