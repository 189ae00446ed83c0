/*
 * Reads PAPELPROCESSOUSUARIO rows joined to PAPELPROCESSO, keeping a row only when its own ATIVO
 * and its PAPELPROCESSO's ATIVO are both 1. Lookups go by IDPAPELPROCESSO with an optional
 * IDFILIAL, by user plus a set of IDPAPELPROCESSO values, or by user alone. There is also an async
 * by-ID fetch from AbstractDAO. Each joined query builds its column list by passing the PPU alias.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.DAO.dao;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PapelProcessoUsuarioDAO : AbstractDAO<PapelProcessoUsuario>
    {
        public PapelProcessoUsuarioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        public async Task<PapelProcessoUsuario> GetAsync(long IDPapelProcessoUsuario)
        {
            return await GetGenericAsync(IDPapelProcessoUsuario);
        }
        public List<PapelProcessoUsuario> GetListAtivosByIDPapelProcesso(long IDPapelProcesso, long? IDFilial = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The IDFILIAL filter is optional. With IDFilial 3 the text gains " AND
                // PPU.IDFILIAL = @IDFILIAL" bound to 3, while null leaves the clause out and
                // returns matching rows of every IDFILIAL. The parameter is set only when the
                // clause exists.
                string sFiltroFilial = String.Empty;
                if (IDFilial != null)
                {
                    sFiltroFilial = " AND PPU.IDFILIAL = @IDFILIAL";
                    oSQL.ParamByName["IDFILIAL"] = IDFilial;
                }

                // The same @IDPAPELPROCESSO value constrains both PPU and PP. The optional filter
                // string is concatenated at the very end, so it extends the WHERE clause.
                oSQL.SQL = @"  SELECT
	                                " + GetStringPersistableAttributes("PPU") + @"
                                  FROM  PAPELPROCESSOUSUARIO PPU
                                        INNER JOIN PAPELPROCESSO PP
					                                ON PP.IDPAPELPROCESSO = PPU.IDPAPELPROCESSO
					                                 WHERE PPU.ATIVO = 1
				                                           AND PPU.IDPAPELPROCESSO = @IDPAPELPROCESSO
                                                           AND PP.IDPAPELPROCESSO = @IDPAPELPROCESSO
                                                           AND PP.ATIVO = 1
                                                            " + sFiltroFilial;

                oSQL.ParamByName["IDPAPELPROCESSO"] = IDPapelProcesso;
                return oSQL.Open<PapelProcessoUsuario>();
            }
        }
        public List<PapelProcessoUsuario> GetListByIDsPapelProcesso(long IDUsuario, List<long> IDsPapelProcesso)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {              
                // The IDPAPELPROCESSO values are joined into the text, so [4, 7] yields "IN (4,
                // 7)"; only the user ID is a bound parameter. Both ATIVO flags must be 1.
                oSQL.SQL = @"  SELECT
	                                " + GetStringPersistableAttributes("PPU") + @"
                                  FROM  PAPELPROCESSOUSUARIO PPU
                                        INNER JOIN PAPELPROCESSO PP
					                                ON PP.IDPAPELPROCESSO = PPU.IDPAPELPROCESSO
					                                 WHERE PPU.ATIVO = 1
				                                           AND PPU.IDPAPELPROCESSO IN (" + String.Join(", ", IDsPapelProcesso) +@")
                                                           AND PPU.IDUSUARIO = @IDUSUARIO
                                                           AND PP.ATIVO = 1";

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                return oSQL.Open<PapelProcessoUsuario>();
            }
        }
        public PapelProcessoUsuario GetAtivoByIDUsuario(long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // A user with several active rows gets whichever one the database returns first,
                // because no ORDER BY is given. A user with none gets the default.
                oSQL.SQL = @"  SELECT
	                                " + GetStringPersistableAttributes("PPU") + @"
                                  FROM  PAPELPROCESSOUSUARIO PPU
                                        INNER JOIN PAPELPROCESSO PP
					                                ON PP.IDPAPELPROCESSO = PPU.IDPAPELPROCESSO
					                                 WHERE PPU.ATIVO = 1
                                                           AND PPU.IDUSUARIO = @IDUSUARIO
                                                           AND PP.ATIVO = 1";

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;                
                return oSQL.OpenFirstOrDefault<PapelProcessoUsuario>();
            }
        }
    }
}
