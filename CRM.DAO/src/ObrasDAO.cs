/*
 * Lists the works (OBRA) linked to one partner, each with the description of its work type,
 * contract value, start and end dates and the login of the linked user. The sync and async methods
 * run identical SQL. The query uses explicit column aliases instead of
 * GetStringPersistableAttributes, so any change to the select list has to be made in both copies.
 */
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace CRM.DAO.dao
{
    public class ObrasDAO : AbstractDAO<Obras>
    {
        public ObrasDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }
        public List<Obras> GetListaObras(long? IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT OBRA.DESCRICAO AS OBRADESCRICAO,
                                     TIPODEOBRA.DESCRICAO AS TIPODEOBRADESCRICAO,
                                     OBRA.VALORCONTRATO AS VALORCONTRATO,
                                     OBRA.DATAINICIO AS DATAINICIO,
                                     OBRA.DATATERMINO AS DATATERMINO,
                                     U.LOGIN AS USUARIO
	                            FROM OBRA
	                            INNER JOIN TIPODEOBRA ON TIPODEOBRA.IDTIPODEOBRA = OBRA.IDTIPODEOBRA
                                LEFT JOIN USUARIO U ON U.IDUSUARIO = OBRA.IDUSUARIO
	                            WHERE OBRA.IDPARCEIRO = @IDPARCEIRO";
                // IDParceiro is nullable. Under SQL rules, a null parameter compared with =
                // matches no row, so a null partner yields an empty list.
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return oSQL.Open<Obras>();
            }

        }
        public async Task<List<Obras>> GetListaObrasAsync(long? IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT OBRA.DESCRICAO AS OBRADESCRICAO,
                                     TIPODEOBRA.DESCRICAO AS TIPODEOBRADESCRICAO,
                                     OBRA.VALORCONTRATO AS VALORCONTRATO,
                                     OBRA.DATAINICIO AS DATAINICIO,
                                     OBRA.DATATERMINO AS DATATERMINO,
                                     U.LOGIN AS USUARIO
	                            FROM OBRA
	                            INNER JOIN TIPODEOBRA ON TIPODEOBRA.IDTIPODEOBRA = OBRA.IDTIPODEOBRA
                                LEFT JOIN USUARIO U ON U.IDUSUARIO = OBRA.IDUSUARIO
	                            WHERE OBRA.IDPARCEIRO = @IDPARCEIRO";
                // A null IDParceiro yields an empty list here as well.
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return await oSQL.OpenAsync<Obras>();
            }

        }


    }
}
