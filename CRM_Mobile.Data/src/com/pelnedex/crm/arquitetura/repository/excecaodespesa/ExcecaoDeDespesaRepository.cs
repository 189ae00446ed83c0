/*
 * Finds the expense exception that applies to a user and an expense on a given day, through one
 * lazily created shared repository instance. The day is rebuilt as text so SQL can compare it with
 * the stored validity period, and the first matching row is returned.
 */
#region Imports
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.contracts.excecaodespesa;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.excecaodespesa;
using com.pelnedex.crm.arquitetura.cm.geral;
using static com.pelnedex.crm.utils.enuns.Attributes;
using com.pelnedex.crm.utils.enuns;
using CRM_Mobile.Domain;
#endregion
namespace com.pelnedex.crm.arquitetura.repository.excecaodespesa
{
    /// <summary>
    /// Classe de dados de ExcecaoDeDespesa
    /// </summary>
    public class ExcecaoDeDespesaRepository : Repository<ExcecaoDeDespesa>, IExcecaoDeDespesaRepository
    {

        #region IExcecaoDeDespesaRepository impl

        private static ExcecaoDeDespesaRepository _Instance;
        public static ExcecaoDeDespesaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ExcecaoDeDespesaRepository();
                }

                return _Instance;
            }

        }
        #endregion

        #region IRepository<ExcecaoDeDespesa> impl

        #region RuntimeMethods
        /// <summary>
        /// Callers must pass a date that has a value, because .Value is read without a check. The
        /// time of day is dropped: the date becomes yyyy-MM-dd 00:00:00 with day and month padded
        /// to two digits, so day 5 of month 3 gives "05" and "03".
        /// </summary>
        public ExcecaoDeDespesa GetPorIDUsuarioEDespesa(long iDUsuario, long IDDespesa, DateTime? data)
        {
            string dia = data.Value.Day < 10 ? "0" + data.Value.Day.ToString() : data.Value.Day.ToString();
            string mes = data.Value.Month < 10 ? "0" + data.Value.Month.ToString() : data.Value.Month.ToString();
            string ano = data.Value.Year.ToString();

            string sqlData = ano + "-" + mes + "-" + dia + " 00:00:00";

            // An exception applies when the day lies between DATAINICIOVIGENCIA and
            // DATAFIMVIGENCIA inclusive. An open end is replaced by today at midnight, so an
            // open-ended exception does not cover later days.
            string query = @"
                    SELECT  
                    IDEXCECAODEDESPESA, IDUSUARIO, IDDESPESA, IDGRUPOEMPRESARIAL, IDUSUARIOCADASTRO, VALOR, DATAINICIOVIGENCIA, DATAFIMVIGENCIA, DATAHORACADASTRO    
                    FROM EXCECAODEDESPESA WHERE IDUSUARIO = ? 
                    AND IDDESPESA = ?
                    AND ? BETWEEN DATAINICIOVIGENCIA AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE || ' 00:00:00')";

            // When several exceptions match, the first row returned is used. A null list gives
            // null.
            List<ExcecaoDeDespesa> tempList = base.Select<ExcecaoDeDespesa>(query, new object[] { iDUsuario, IDDespesa, sqlData });
            if (tempList == null)
            {
                return null;
            }

            return tempList.FirstOrDefault();
        }
        #endregion


        #endregion
    }
}
