/*
 * Maintains the link table between users and locations. It checks whether a link exists, inserts
 * or updates a link depending on whether it already has an id, deletes a link by id, and adds
 * region-location links. New ids come from DralaTra.getInstance().getNextID for the target table
 * before each INSERT. Every write binds positional parameters, whose array order must follow the
 * placeholders. One instance is created lazily through Instance.
 */
namespace com.pelnedex.crm.arquitetura.repository.usuariolocal
{
    using com.pelnedex.crm.utils.enuns;
    using System;
    using com.pelnedex.crm.domain.usuariolocal;
    using com.pelnedex.crm.contracts.usuariolocal;
    using com.pelnedex.crm.domain.usuario;
    using com.pelnedex.crm.arquitetura.cm.geral;
    using com.pelnedex.crm.utils;

    public class UsuarioLocalRepository : Repository, IUsuarioLocalRepository
    {
        private static UsuarioLocalRepository _Instance;
        public static UsuarioLocalRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new UsuarioLocalRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Arguments are bound local first, then user, to match the placeholder order rather than
        /// the method's parameter order. The result is true when at least one link exists.
        /// </summary>
        public bool Existe(long idUsuario, long idLocal)
        {
            return ExecuteScalar<Int32>(@"SELECT COUNT(*)
                                   FROM USUARIOLOCAL 
                                  WHERE IDLOCAL = ? 
                                    AND IDUSUARIO = ?", new object[] { idLocal, idUsuario}) > 0;
        }

        /// <summary>
        /// An idUsuarioLocal of 0 marks a new link, and a fresh id is written into the passed
        /// object before the insert, so the caller sees the assigned id afterwards. Any other value
        /// updates the row with that id. Returns true on success; failures are rethrown, so false
        /// is never returned.
        /// </summary>
        public bool InsertOrUpdateUsuarioLocal(UsuarioLocal usuarioLocal)
        {
            bool retorno = false;
            try
            {
                DCTipoOperacao tipoOperacao = DCTipoOperacao.Alterar;
                if (usuarioLocal.idUsuarioLocal.Equals(0))
                {
                    usuarioLocal.idUsuarioLocal = DralaTra.getInstance().getNextID("USUARIOLOCAL");
                    tipoOperacao = DCTipoOperacao.Incluir;
                }

                switch (tipoOperacao)
                {
                    case DCTipoOperacao.Incluir:
                        InsertOrUpdateUsuariolocal(usuarioLocal, DCTipoOperacao.Incluir);
                        break;
                    case DCTipoOperacao.Alterar:
                        InsertOrUpdateUsuariolocal(usuarioLocal, DCTipoOperacao.Alterar);
                        break;
                }
                retorno = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }

        /// <summary>
        /// Passes the table, key column and id to the base Delete, and returns true regardless.
        /// </summary>
        public bool deleteUsuarioLocal(long idUsuarioLocal)
        {
            Delete("USUARIOLOCAL", "IDUSUARIOLOCAL", idUsuarioLocal, true);
            return true;
        }

        /// <summary>
        /// Chooses INSERT or UPDATE from TipoOperacao. For inserts the caller has already set
        /// idUsuarioLocal.
        /// </summary>
        private void InsertOrUpdateUsuariolocal(UsuarioLocal usuarioLocal, DCTipoOperacao TipoOperacao)
        {
            try
            {
                if (TipoOperacao.Equals(DCTipoOperacao.Incluir))
                {
                    Object[] valores = { usuarioLocal.idUsuarioLocal,
                                            usuarioLocal.idLocal,
                                            usuarioLocal.idUsuario,
                                            usuarioLocal.dataInicioVigencia,
                                            usuarioLocal.dataFimVigencia
                                        };

                    Execute(@"INSERT INTO USUARIOLOCAL (IDUSUARIOLOCAL, 
                                                  IDLOCAL, 
                                                  IDUSUARIO, 
                                                  DATAINICIOVIGENCIA, 
                                                  DATAFIMVIGENCIA)
                                        VALUES (?, ?, ?, ?, ?)", valores);
                }
                else
                {
                    // The id goes last because it binds to the WHERE placeholder. All four listed
                    // columns, including both dates, are overwritten with the object's values.
                    Object[] valores = { usuarioLocal.idLocal,
                                            usuarioLocal.idUsuario,
                                            usuarioLocal.dataInicioVigencia,
                                            usuarioLocal.dataFimVigencia,
                                            usuarioLocal.idUsuarioLocal
                                        };

                    Execute(@"UPDATE USUARIOLOCAL SET IDLOCAL = ?, 
                                                  IDUSUARIO = ?, 
                                                  DATAINICIOVIGENCIA = ?, 
                                                  DATAFIMVIGENCIA = ?
                                    WHERE IDUSUARIOLOCAL = ?", valores);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Inserts a region-location link with a new id and a start date only; no end date is
        /// written. Returns true, or rethrows on failure.
        /// </summary>
        public bool InsertRegiaoLocal(long idlocal, long idregiao, DateTime dataInicioVigencia)
        {
            bool retorno = false;
            try
            {
                Object[] valores = { DralaTra.getInstance().getNextID("REGIAOLOCAL"),
                                            idlocal,
                                            idregiao,
                                            dataInicioVigencia
                                        };
                Execute(@"INSERT INTO REGIAOLOCAL (IDREGIAOLOCAL, 
                                                IDLOCAL, 
                                                IDREGIAO, 
                                                DATAINICIOVIGENCIA)
                                    VALUES (?, ?, ?, ?)", valores);
                retorno = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;

        }
    }
}
