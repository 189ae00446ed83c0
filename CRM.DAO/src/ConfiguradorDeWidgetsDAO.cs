/*
 * Reads widget configurator records and saves them through the base AbstractDAO. GetPorID loads
 * one record by its key with a bound parameter, joining the user table three times so each of the
 * three user IDs comes back with its login. GetByList builds its list query as text. Optional
 * filters are appended as fragments after a fixed "WHERE 1 = 1" that also limits rows to the
 * current Instance's branch and business group. In between mode the query becomes a period-overlap
 * check against a given validity range.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CRM.DAO.interfaces;
using static CRM.DAO.Contexto;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorDeWidgetsDAO : AbstractDAO<ConfiguradorDeWidgets>
    {
        /// <summary>
        /// Both dependencies are optional and go straight to AbstractDAO, which holds the
        /// transaction that every query here uses.
        /// </summary>
        public ConfiguradorDeWidgetsDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        public void Salvar(ConfiguradorDeWidgets ConfiguradorDeWidgets)
        {
            // The base SaveChanges decides between insert and update; nothing is chosen here.
            SaveChanges(ConfiguradorDeWidgets);
        }

        public ConfiguradorDeWidgets GetPorID(long IDConfiguradorDeWidgets)
        {
            // The query object is disposed when the using block ends, so the result is read before
            // the method returns.
            using (var query = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                string SQL = @"SELECT  CDEU.IDConfiguradorDeWidgets,
                                     CDEU.IDUSUARIODACOPIA,
                                     COPIA.LOGIN AS USUARIODACOPIA_LOGIN,
                                     CDEU.IDUSUARIOORIGEM,
                                     ORIGEM.LOGIN AS USUARIOORIGEM_LOGIN,
                                     CDEU.IDUSUARIODESTINO,
                                     DESTINO.LOGIN AS USUARIODESTINO_LOGIN,
                                     CDEU.ITEMCOPIADO,
                                     CDEU.DATACOPIA
                                FROM ConfiguradorDeWidgets CDEU
				                    LEFT JOIN USUARIO COPIA ON CDEU.IDUSUARIODACOPIA = COPIA.IDUSUARIO
                                    LEFT JOIN USUARIO ORIGEM ON CDEU.IDUSUARIOORIGEM = ORIGEM.IDUSUARIO
                                    LEFT JOIN USUARIO DESTINO ON CDEU.IDUSUARIODESTINO = DESTINO.IDUSUARIO
                                    WHERE CDEU.IDConfiguradorDeWidgets = @IDConfiguradorDeWidgets";

                query.SQL = SQL;
                query.ParamByName["IDConfiguradorDeWidgets"] = IDConfiguradorDeWidgets;
                // Gives the default value, null, when no row has this key.
                return query.OpenFirstOrDefault<ConfiguradorDeWidgets>();
            }
        }
        /// <summary>
        /// A value of -1 for either ID means no filter on that column.
        /// </summary>
        public List<ConfiguradorDeWidgets> GetByList(long IDConfiguradorDeWidgets = -1, bool between = false, DateTime? dataInicioVigencia = null, DateTime? dataFimVigencia = null, long IDPerfilAcessoWEB = -1)
        {
            string sqlWhere = "";
            if (IDConfiguradorDeWidgets != -1)
            {
                sqlWhere = string.Format(" AND CW.IDCONFIGURADORDEWIDGETS = {0} ", IDConfiguradorDeWidgets);
            }
            if (IDPerfilAcessoWEB != -1)
            {
                sqlWhere = string.Format(" AND PAW.IDPERFILACESSOWEB = {0}", IDPerfilAcessoWEB);
            }
            // When between is true, dataInicioVigencia must have a value, since its Value is read
            // without a check; dataFimVigencia may be null.
            if (between)
            {
                // In between mode the record being checked is excluded, so it is never reported as
                // overlapping itself.
                sqlWhere += $" AND CW.IDCONFIGURADORDEWIDGETS <> {IDConfiguradorDeWidgets}";
                // The dates are written as yyyy-MM-dd, whatever the thread culture; for example
                // 25/12/2024 becomes "2024-12-25".
                var dataIniParam = dataInicioVigencia.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                // A missing end date is treated as open-ended and written as 9999-12-31, the date
                // part of DateTime.MaxValue.
                var dataFimParam = dataFimVigencia != null ? dataFimVigencia.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : DateTime.MaxValue.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                // Matches rows whose period overlaps the given range: the given start or end falls
                // inside the row's period, or the row starts inside the given range, with a null
                // row end read as 9999-12-31. For example, the range 2024-01-01 to 2024-06-30
                // against a row starting 2024-03-01 with no end matches through the second test,
                // since 2024-06-30 lies between 2024-03-01 and 9999-12-31.
                sqlWhere += $@" AND (('{dataIniParam}' BETWEEN CW.DATAINICIOVIGENCIA
                            AND COALESCE(CW.DATAFIMVIGENCIA, '{DateTime.MaxValue.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}'))
                            OR ('{dataFimParam}' BETWEEN CW.DATAINICIOVIGENCIA
                            AND COALESCE(CW.DATAFIMVIGENCIA, '{DateTime.MaxValue.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}')
                            OR CW.DATAINICIOVIGENCIA BETWEEN DATE('{dataIniParam}') AND COALESCE(DATE('{dataFimParam}'), DATE('{DateTime.MaxValue.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}'))))";
            }

            using (var query = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                query.SQL = $@"SELECT 
                                    CW.IDCONFIGURADORDEWIDGETS, 
                                    CW.IDPERFILACESSOWEB, 
                                    CW.DATAINICIOVIGENCIA, 
                                    CW.DATAFIMVIGENCIA, 
                                    PAW.DESCRICAO AS PERFILACESSOWEB_DESCRICAO
                                FROM CONFIGURADORDEWIDGETS CW
                                INNER JOIN PERFILACESSOWEB PAW ON PAW.IDPERFILACESSOWEB = CW.IDPERFILACESSOWEB
                                WHERE 1 = 1 
                                AND CW.IDFILIAL = {Instance.IDFilial}
                                AND CW.IDGRUPOEMPRESARIAL = {Instance.IDGrupoEmpresarial} " + sqlWhere;
                // The INNER JOIN leaves out configurators whose profile has no row in
                // PERFILACESSOWEB.
                return query.Open<ConfiguradorDeWidgets>();
            }
        }
    }
}
