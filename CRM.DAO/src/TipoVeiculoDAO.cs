/*
 * Reads and writes vehicle-type rows (TIPOVEICULO) through the AbstractDAO base and the ISQLQuery
 * helper. Saving first checks whether the record exists, and fills keys and ownership fields from
 * Contexto only for new records. The other methods each build parameterized SQL on a fresh query
 * bound to the DAO's TransactionDB and dispose it after use. The weight searches join vehicle
 * types to price bands whose table and band are both in force today. They then keep types whose
 * capacity fits a given weight and order them by a capacity value normalized across
 * TIPOCAPACIDADE.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using CRM.Entidades.enums;

namespace CRM.DAO.dao
{
    public class TipoVeiculoDAO : AbstractDAO<TipoVeiculo>
    {
        /// <summary>
        /// LimitResultados is accepted here but not passed on. Only the transaction and controller
        /// reach the base class.
        /// </summary>
        public TipoVeiculoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Salva o TipoVeiculo
        /// </summary>
        public void Salvar(TipoVeiculo TipoVeiculo)
        {
            // The existence check runs before any field is touched, so a record found by
            // GetGenericExists keeps the ID, code, timestamps and ownership values it already
            // carries.
            bool CadastroNovo = GetGenericExists(TipoVeiculo) == false;
            if(CadastroNovo)
            {
                // The ID and the CODIGO value both come from the controller, keyed by the entity's
                // table name, and are set before SaveChanges so the row is written with them.
                // Group, branch, user and timestamp come from the current Contexto session.
                TipoVeiculo.IDTipoVeiculo = Controller.GetNextID(TipoVeiculo.__TableName);
                TipoVeiculo.Codigo = (decimal)Controller.GetProxCodigo(TipoVeiculo.__TableName, "CODIGO");
                TipoVeiculo.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                TipoVeiculo.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;                
                TipoVeiculo.IDUsuarioCadastro = Contexto.Instance.IDUsuario;                
                TipoVeiculo.IDFilial = Contexto.Instance.IDFilial;
            }
            SaveChanges(TipoVeiculo);
        }

        /// <summary>
        /// Salva o TipoVeiculo
        /// </summary>
        public async System.Threading.Tasks.Task SalvarAsync(TipoVeiculo TipoVeiculo)
        {
            // Same flow as Salvar. The existence check and the ID and code lookups are
            // synchronous, and only the final persist is awaited.
            bool CadastroNovo = GetGenericExists(TipoVeiculo) == false;
            if (CadastroNovo)
            {
                TipoVeiculo.IDTipoVeiculo = Controller.GetNextID(TipoVeiculo.__TableName);
                TipoVeiculo.Codigo = (decimal)Controller.GetProxCodigo(TipoVeiculo.__TableName, "CODIGO");
                TipoVeiculo.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                TipoVeiculo.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
                TipoVeiculo.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                TipoVeiculo.IDFilial = Contexto.Instance.IDFilial;
            }
            await SaveChangesAsync(TipoVeiculo);
        }

        /// <summary>
        /// Returns true when any other vehicle type has the same CONSIDERACAPACIDADEMAXIMA flag.
        /// Example: ID 7 with true matches any row other than 7 whose flag is 1, while row 7 itself
        /// is excluded by the != filter.
        /// </summary>
        public bool GetExistsExecessaoCapacidadeMaxima(long IDTipoVeiculo, bool ConsideraCapacidadeMaxima)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL +=
                @"SELECT " + this.GetStringPersistableAttributes("TV") +
                @"  FROM TIPOVEICULO TV WHERE TV.CONSIDERACAPACIDADEMAXIMA = @CONSIDERACAPACIDADEMAXIMA
                                AND TV.IDTIPOVEICULO != @IDTIPOVEICULO";

                oSQL.ParamByName["IDTIPOVEICULO"] = IDTipoVeiculo;
                // The bool is stored as 1 or 0 because the column is compared numerically.
                oSQL.ParamByName["CONSIDERACAPACIDADEMAXIMA"] = ConsideraCapacidadeMaxima ? 1 : 0;

                // All matching rows are loaded and then counted, so the cost grows with the number
                // of matches.
                return oSQL.Open<TipoVeiculo>().Count > 0;
            }
        }

        /// <summary>
        /// Lists every vehicle type of the session's business group and branch, with no filter on
        /// ATIVO.
        /// </summary>
        public List<TipoVeiculo> GetListTipoVeiculoByIDGrupoEmpresarialEFilialContexto()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                    @"SELECT
	                                " + this.GetStringPersistableAttributes("TV") + @"
                                FROM
	                                TIPOVEICULO TV";

                oSQL.SQL += @"
                                WHERE TV.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                AND TV.IDFILIAL = @IDFILIAL";

                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;

                return oSQL.Open<TipoVeiculo>();
            }
        }

        /// <summary>
        /// Lists active types of the session's business group that can carry PesoTotal and have at
        /// least one band in force. The three optional arguments add extra conditions inside the
        /// CTE, so they narrow which bands count as in force.
        /// </summary>
        public async System.Threading.Tasks.Task<List<TipoVeiculo>> GetListAtivoDoGrupoEmpresarialPorPesoAsync(string Busca, decimal PesoTotal, decimal? Distancia = null, TabelaPrecoTipoFrete? TabelaPrecoTipoFrete = null, long? IDTabelaPrecoFrete = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string sSQLWhereTPF = String.Empty,
                    sSQLWhereFPF = String.Empty,
                    sSQLWhereDistancia = String.Empty;


                // This condition drops only bands whose TIPOFRETE is 12 or 13 and differs from the
                // requested value. Bands of any other freight type always pass.
                if (TabelaPrecoTipoFrete != null)
                {
                    sSQLWhereTPF = " AND (TPF.TIPOFRETE = @TABELAPRECOTIPOFRETE OR TPF.TIPOFRETE NOT IN (12, 13))";
                    oSQL.ParamByName["TABELAPRECOTIPOFRETE"] = (int)TabelaPrecoTipoFrete;
                }

                if (IDTabelaPrecoFrete != null)
                {
                    sSQLWhereFPF = " AND TPF.IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE";
                    oSQL.ParamByName["IDTABELAPRECOFRETE"] = IDTabelaPrecoFrete;
                }

                // The distance condition keeps bands whose round-trip distance is at least the
                // requested value, cast to NUMERIC before the comparison.
                if (Distancia != null)
                {
                    sSQLWhereDistancia = " AND CAST(FPF.DISTANCIAIDAVOLTA AS NUMERIC) >= @DISTANCIAIDAVOLTA";
                    oSQL.ParamByName["DISTANCIAIDAVOLTA"] = Distancia;
                }

                // A null DATAFIMVIGENCIA is coalesced to today, so a table or band with no end
                // date stays in force. The CTE returns only IDTIPOVEICULO. Because of that, a type
                // with several bands in force collapses to one row under DISTINCT.
                oSQL.SQL =
                              @"WITH FAIXASPRECOFRETEVIGENTES AS (
	                            SELECT FPF.IDTIPOVEICULO FROM TABELAPRECOFRETE TPF INNER JOIN FAIXAPRECOFRETE FPF ON(TPF.IDTABELAPRECOFRETE = FPF.IDTABELAPRECOFRETE)
		                            WHERE DATE(CURRENT_DATE) BETWEEN DATE(TPF.DATAINICIOVIGENCIA) AND DATE(COALESCE(TPF.DATAFIMVIGENCIA, CURRENT_DATE))
		                            AND DATE(CURRENT_DATE) BETWEEN DATE(FPF.DATAINICIOVIGENCIA) AND DATE(COALESCE(FPF.DATAFIMVIGENCIA, CURRENT_DATE))
                                    " + sSQLWhereTPF + @"  
                                    " + sSQLWhereFPF + @"
                                    " + sSQLWhereDistancia + @"
                              )
                              SELECT DISTINCT
                                    " + this.GetStringPersistableAttributes("TV") + @",
                                 CASE
					                WHEN TV.TIPOCAPACIDADE = 0
					                THEN 
						                TV.CAPACIDADE * 1000
					                ELSE
						                TV.CAPACIDADE
					                END AS CAPACIDADEORDENADA
                              FROM
                                    TIPOVEICULO TV INNER JOIN FAIXASPRECOFRETEVIGENTES FPF ON (FPF.IDTIPOVEICULO = TV.IDTIPOVEICULO)
                              WHERE 
                              CASE 
                                WHEN TV.TIPOCAPACIDADE = 0 
	                          THEN 
		                          TV.CAPACIDADE >= (@PESOTOTAL / 1000.00)
	                          ELSE
		                          TV.CAPACIDADE >= @PESOTOTAL
	                          END
	                          AND TV.ATIVO = 1
	                          AND TV.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                              AND UPPER(DESCRICAO) LIKE UPPER(@BUSCA)
                              ORDER BY CAPACIDADEORDENADA ASC
                ";

                // PESOTOTAL is compared in two scales. When TIPOCAPACIDADE is 0 the capacity is
                // checked against PesoTotal/1000 and sorted as capacity×1000. For example,
                // PesoTotal 4200 gives a limit of 4.2, so a type-0 capacity of 5 passes and sorts
                // as 5000 beside other types' raw capacities.
                oSQL.ParamByName["PESOTOTAL"] = PesoTotal;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                // The search text is wrapped in % for a contains match, and both sides are
                // upper-cased, so case is ignored. A null Busca concatenates to "%%", which
                // matches every non-null description.
                oSQL.ParamByName["BUSCA"] = "%" + Busca + "%";

                return await oSQL.OpenAsync<TipoVeiculo>();
            }

        }

        /// <summary>
        /// Works like the other overload, with two differences. The table and distance filters go
        /// in the outer WHERE instead of the CTE. Each band must also match the origin and
        /// destination cities, unless its TIPOFRETE is 12 or 13, which skips the route check.
        /// </summary>
        public async System.Threading.Tasks.Task<List<TipoVeiculo>> GetListAtivoDoGrupoEmpresarialPorPesoAsync(string Busca, decimal PesoTotal, long? IDTabelaPrecoFrete, long IDCidadeOrigem, long IDCidadeDestino, decimal? Distancia = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string sSQLWhereFPF = String.Empty,
                    sSQLWhereDistancia = String.Empty;

                if (IDTabelaPrecoFrete != null)
                {
                    sSQLWhereFPF = " AND FPF.IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE";
                    oSQL.ParamByName["IDTABELAPRECOFRETE"] = IDTabelaPrecoFrete;
                }

                if (Distancia != null)
                {
                    // Unlike the other overload, DISTANCIAIDAVOLTA is compared here without a
                    // cast.
                    sSQLWhereDistancia = " AND FPF.DISTANCIAIDAVOLTA >= @DISTANCIAIDAVOLTA";
                    oSQL.ParamByName["DISTANCIAIDAVOLTA"] = Distancia;
                }

                // The CTE now carries the table, city, freight-type and distance columns that the
                // outer filters need. None of them appear in the SELECT list, so DISTINCT still
                // returns one row per vehicle type.
                oSQL.SQL =
                              @"WITH FAIXASPRECOFRETEVIGENTES AS (
	                            SELECT 
                                    FPF.IDTIPOVEICULO, 
                                    FPF.IDTABELAPRECOFRETE,
                                    FPF.IDCIDADEORIGEM, 
                                    FPF.IDCIDADEDESTINO,
                                    TPF.TIPOFRETE,
                                    FPF.DISTANCIAIDAVOLTA
                                FROM TABELAPRECOFRETE TPF 
                                INNER JOIN FAIXAPRECOFRETE FPF ON(TPF.IDTABELAPRECOFRETE = FPF.IDTABELAPRECOFRETE)
		                            WHERE CURRENT_DATE BETWEEN TPF.DATAINICIOVIGENCIA AND COALESCE(TPF.DATAFIMVIGENCIA, CURRENT_DATE)
		                            AND CURRENT_DATE BETWEEN FPF.DATAINICIOVIGENCIA AND COALESCE(FPF.DATAFIMVIGENCIA, CURRENT_DATE)
                              )
                              SELECT DISTINCT
                                    " + this.GetStringPersistableAttributes("TV") + @",
                                 CASE
					                WHEN TV.TIPOCAPACIDADE = 0
					                THEN 
						                TV.CAPACIDADE * 1000
					                ELSE
						                TV.CAPACIDADE
					                END AS CAPACIDADEORDENADA
                              FROM
                                    TIPOVEICULO TV
                                    INNER JOIN FAIXASPRECOFRETEVIGENTES FPF ON (FPF.IDTIPOVEICULO = TV.IDTIPOVEICULO)
                              WHERE 
                              CASE 
                                WHEN TV.TIPOCAPACIDADE = 0 
	                          THEN 
		                          TV.CAPACIDADE >= (@PESOTOTAL / 1000.00)
	                          ELSE
		                          TV.CAPACIDADE >= @PESOTOTAL
	                          END
	                          AND TV.ATIVO = 1
	                          AND TV.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
                              " + sSQLWhereFPF + @"
                              " + sSQLWhereDistancia + @"
                              AND ((FPF.IDCIDADEORIGEM = @IDCIDADEORIGEM AND FPF.IDCIDADEDESTINO = @IDCIDADEDESTINO) OR (FPF.TIPOFRETE = 13 OR FPF.TIPOFRETE = 12))
                              AND UPPER(DESCRICAO) LIKE UPPER(@BUSCA)
                              ORDER BY CAPACIDADEORDENADA ASC
                ";

                oSQL.ParamByName["PESOTOTAL"] = PesoTotal;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["IDCIDADEORIGEM"] = IDCidadeOrigem;
                oSQL.ParamByName["IDCIDADEDESTINO"] = IDCidadeDestino;
                oSQL.ParamByName["BUSCA"] = "%" + Busca + "%";

                return await oSQL.OpenAsync<TipoVeiculo>();
            }

        }

        /// <summary>
        /// Returns the single smallest-capacity type of the session's group that fits PesoTotal on
        /// the given price table and route. Bands with TIPOFRETE 12 or 13 ignore the cities. No
        /// DISTINCT, ATIVO or description filter is applied, and the first row of the ascending
        /// order is taken.
        /// </summary>
        public async System.Threading.Tasks.Task<TipoVeiculo> GetTipoVeiculoPorPeso(decimal PesoTotal, long IDTabelaPrecoFrete, long IDCidadeOrigem, long IDCidadeDestino)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                              @"WITH FAIXASPRECOFRETEVIGENTES AS (
	                            SELECT FPF.IDTIPOVEICULO, FPF.IDTABELAPRECOFRETE,  FPF.IDCIDADEORIGEM, FPF.IDCIDADEDESTINO, TPF.TIPOFRETE FROM TABELAPRECOFRETE TPF INNER JOIN FAIXAPRECOFRETE FPF ON(TPF.IDTABELAPRECOFRETE = FPF.IDTABELAPRECOFRETE)
		                            WHERE CURRENT_DATE BETWEEN TPF.DATAINICIOVIGENCIA AND COALESCE(TPF.DATAFIMVIGENCIA, CURRENT_DATE)
		                            AND CURRENT_DATE BETWEEN FPF.DATAINICIOVIGENCIA AND COALESCE(FPF.DATAFIMVIGENCIA, CURRENT_DATE)
                              )
                              SELECT
                                    " + this.GetStringPersistableAttributes("TV") + @",
                                 CASE
					                WHEN TV.TIPOCAPACIDADE = 0
					                THEN 
						                TV.CAPACIDADE * 1000
					                ELSE
						                TV.CAPACIDADE
					                END AS CAPACIDADEORDENADA
                              FROM
                                    TIPOVEICULO TV
                                    INNER JOIN FAIXASPRECOFRETEVIGENTES FPF ON (FPF.IDTIPOVEICULO = TV.IDTIPOVEICULO)
                              WHERE 
                              CASE 
                                WHEN TV.TIPOCAPACIDADE = 0 
	                          THEN 
		                          TV.CAPACIDADE >= (@PESOTOTAL / 1000)
	                          ELSE
		                         TV.CAPACIDADE >= @PESOTOTAL
                              END
                                 AND FPF.IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE
                                 AND TV.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                 AND ((FPF.IDCIDADEORIGEM = @IDCIDADEORIGEM AND FPF.IDCIDADEDESTINO = @IDCIDADEDESTINO) OR (FPF.TIPOFRETE = 13 OR FPF.TIPOFRETE = 12))
                              ORDER BY CAPACIDADEORDENADA
                ";

                // Every value used in the query is bound as a parameter, and none of them is
                // optional in this overload.
                oSQL.ParamByName["PESOTOTAL"] = PesoTotal;
                oSQL.ParamByName["IDTABELAPRECOFRETE"] = IDTabelaPrecoFrete;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["IDCIDADEORIGEM"] = IDCidadeOrigem;
                oSQL.ParamByName["IDCIDADEDESTINO"] = IDCidadeDestino;

                return await oSQL.OpenFirstOrDefaultAsync<TipoVeiculo>();
            }

        }

        /// <summary>
        /// The broadest lookup. It returns the smallest-capacity type that fits PesoTotal among all
        /// types with any band in force, with no group, active-status, table or route filter.
        /// </summary>
        public async System.Threading.Tasks.Task<TipoVeiculo> GetTipoVeiculoPorPeso(decimal PesoTotal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                              @"WITH FAIXASPRECOFRETEVIGENTES AS (
	                            SELECT FPF.IDTIPOVEICULO, FPF.IDTABELAPRECOFRETE,  FPF.IDCIDADEORIGEM, FPF.IDCIDADEDESTINO FROM TABELAPRECOFRETE TPF INNER JOIN FAIXAPRECOFRETE FPF ON(TPF.IDTABELAPRECOFRETE = FPF.IDTABELAPRECOFRETE)
		                            WHERE CURRENT_DATE BETWEEN TPF.DATAINICIOVIGENCIA AND COALESCE(TPF.DATAFIMVIGENCIA, CURRENT_DATE)
		                            AND CURRENT_DATE BETWEEN FPF.DATAINICIOVIGENCIA AND COALESCE(FPF.DATAFIMVIGENCIA, CURRENT_DATE)
                              )
                              SELECT
                                    " + this.GetStringPersistableAttributes("TV") + @",
                                 CASE
					                WHEN TV.TIPOCAPACIDADE = 0
					                THEN 
						                TV.CAPACIDADE * 1000
					                ELSE
						                TV.CAPACIDADE
					                END AS CAPACIDADEORDENADA
                              FROM
                                    TIPOVEICULO TV INNER JOIN FAIXASPRECOFRETEVIGENTES FPF ON (FPF.IDTIPOVEICULO = TV.IDTIPOVEICULO)
                              WHERE 
                              CASE 
                                WHEN TV.TIPOCAPACIDADE = 0 
	                          THEN 
		                          TV.CAPACIDADE >= (@PESOTOTAL / 1000)
	                          ELSE
		                          TV.CAPACIDADE >= @PESOTOTAL
                              END
                              ORDER BY CAPACIDADEORDENADA
                ";

                // PesoTotal is the only parameter. Capacity is compared with the same
                // divide-by-1000 rule when TIPOCAPACIDADE is 0.
                oSQL.ParamByName["PESOTOTAL"] = PesoTotal;

                return await oSQL.OpenFirstOrDefaultAsync<TipoVeiculo>();
            }

        }

        /// <summary>
        /// Returns active types whose description contains Busca, ignoring case, across all
        /// business groups and branches.
        /// </summary>
        public List<TipoVeiculo> GetListAtivo(string Busca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                    @"SELECT
	                                " + this.GetStringPersistableAttributes("TV") + @"
                                FROM
	                                TIPOVEICULO TV
                                WHERE TV.ATIVO = 1
                                AND UPPER(DESCRICAO) LIKE UPPER(@BUSCA)";

                oSQL.ParamByName["BUSCA"] = "%" + Busca + "%";

                return oSQL.Open<TipoVeiculo>();
            }

        }

        /// <summary>
        /// Deletes the row directly by ID with no existence check. A missing ID simply affects no
        /// rows at the SQL level. The delete runs on the DAO's TransactionDB, so it is bound to
        /// that transaction when one was given.
        /// </summary>
        public void Excluir(long IDTipoVeiculo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                @"DELETE FROM TIPOVEICULO WHERE IDTIPOVEICULO = @IDTIPOVEICULO";

                oSQL.ParamByName["IDTIPOVEICULO"] = IDTipoVeiculo;

                oSQL.ExecSQL();
            }

        }

        /// <summary>
        /// Delegates to the base class's generic lookup by primary key.
        /// </summary>
        public TipoVeiculo GetTipoVeiculo(long IDTipoVeiculo)
        {
            return GetGeneric(IDTipoVeiculo);
        }

    }
}
