/*
 * Persists formula rows and reads them back. Get runs its own query so the result also carries the
 * linked price table's id, description and end of validity. GetListPorFormuladorAsync lists every
 * formula of one formulation using only the base's persistable columns. Save and delete go
 * straight to the generic base.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class Formulador_FormulaDAO : AbstractDAO<Formulador_Formula>
    {
        public Formulador_FormulaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// The inner join to PVTABELAPRECO means a formula whose price table row is missing comes
        /// back as the default, as if it did not exist.
        /// </summary>
        public Formulador_Formula Get(long IDFormulador_Formula)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT F.IDFORMULADOR_FORMULA,	                                
                                     F.IDFORMULADOR,
                                     F.IDFILIAL,
                                     TP.IDPVTABELAPRECO,
                                     TP.DESCRICAO AS TABELAPRECO,
                                     TP.DATAHORAFIMVIGENCIA AS VIGENCIA_TABELAPRECO,
                                     F.VALOREMBALAGEM,
                                     F.VALOR,
                                     F.VALORFINAL,
                                     F.PESO,
                                     F.FRETE,
                                     F.FRETEDESCONTADO,
                                     F.FRETENEGOCIADO,
                                     F.FRETEJUSTIFICATIVA,
                                     F.SELECIONADA,
                                     F.IDCODIFICACAO,
                                     F.CODIFICACAO,
                                     F.CUSTOTOTAL
                                FROM FORMULADOR_FORMULA F
                               INNER JOIN PVTABELAPRECO TP ON TP.IDPVTABELAPRECO = F.IDPVTABELAPRECO
                               WHERE F.IDFORMULADOR_FORMULA = @IDFORMULADOR_FORMULA";

                oSQL.ParamByName["IDFORMULADOR_FORMULA"] = IDFormulador_Formula;

                return oSQL.OpenFirstOrDefault<Formulador_Formula>();
            }
        }

        public void Salvar(Formulador_Formula Formulador_Formula) => base.SaveChanges(Formulador_Formula);

        public new async Task SalvarAsync(Formulador_Formula Formulador_Formula) => await base.SaveChangesAsync(Formulador_Formula);

        /// <summary>
        /// Deletes a formula row by the key passed in, through the base.
        /// </summary>
        public void Excluir(long IDFormulador_Calculo) => base.Remove(IDFormulador_Calculo);
    
        /// <summary>
        /// The formulas worked out for a formulation, the chosen one first, then by branch.
        /// </summary>
        public async Task<System.Collections.Generic.List<Formulador_Formula>> GetListPorFormuladorAsync(long IDFormulador)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only the columns from GetStringPersistableAttributes are loaded, so the
                // price-table fields that Get adds stay unset here. SELECIONADA is compared with
                // the text '1' to put the chosen formula first. Then come branch and key, which
                // makes the order repeatable.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                              FROM FORMULADOR_FORMULA
                             WHERE IDFORMULADOR = @IDFORMULADOR
                             ORDER BY CASE WHEN SELECIONADA = '1' THEN 0 ELSE 1 END, IDFILIAL, IDFORMULADOR_FORMULA";
                oSQL.ParamByName["IDFORMULADOR"] = IDFormulador;
                return await oSQL.OpenAsync<Formulador_Formula>();
            }
        }
    }
}
