/*
 * Keeps the links between an idTecnicoAgronomo and an idLocal in TECNICODOPRODUTOR and mirrors
 * each link as a USUARIOLOCAL row. InsertOrUpdateTecnicoDoProdutor chooses insert or update from
 * whether the object's id is zero, assigning a new id from DralaTra when it is. It writes the main
 * row, then calls InsertOrUpdateUsuariolocal with the same operation, so both tables share one
 * key. Existe reports whether a place already has a given idTecnicoAgronomo, and callers reach one
 * shared repository through Instance.
 */
using com.pelnedex.crm.contracts.tecnicodoprodutor;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.arquitetura.cm.geral;
using SQLite;
using com.pelnedex.crm.domain.tecnicodoprodutor;
using CRM_Mobile.Domain;

namespace com.pelnedex.crm.arquitetura.repository.tecnicodoprodutor
{
    public class TecnicoDoProdutorRepository : Repository, ITecnicoDoProdutorRepository
    {
        /// <summary>
        /// Shared instance, created on the first read of Instance and reused after that.
        /// </summary>
        private static TecnicoDoProdutorRepository _Instance;

        public static TecnicoDoProdutorRepository Instance
        {
            get
            {
                // The constructor is public, so other instances can still be built; Instance only
                // ever hands back the one it created first.
                if (_Instance == null)
                {
                    _Instance = new TecnicoDoProdutorRepository();
                }
                return _Instance;
            }
        }

        public bool Existe(long idTecnicoAgronomo, long idLocal)
        {
            // The array order is idLocal then idTecnicoAgronomo, matching the placeholders. Any
            // count above zero gives true, so duplicate links also count as existing.
            return ExecuteScalar<int>("SELECT COUNT(*) FROM TECNICODOPRODUTOR WHERE IDLOCAL = ? AND IDTECNICOAGRONOMO = ?", new object[] { idLocal, idTecnicoAgronomo }, string.Empty) > 0;
        }

        public TecnicoDoProdutorRepository()
        {
        }

        /// <summary>
        /// Inserta or update el técnico do produtor.
        /// </summary>
        public bool InsertOrUpdateTecnicoDoProdutor(TecnicoDoProdutor tecnicoDoProdutor)
        {
            object[] parametros = null;
            int linhasAfetadas = 0;
            // Defaults to an update; only a zero id switches the operation to insert.
            DCTipoOperacao operacao = DCTipoOperacao.Alteracao;

            if (tecnicoDoProdutor.idTecnicoDoProdutor == 0)
            {
                // The new id is written back onto the caller's object before the insert, so the
                // USUARIOLOCAL row below gets the same key and the caller sees it too.
                tecnicoDoProdutor.idTecnicoDoProdutor = DralaTra.getInstance().getNextID("TECNICODOPRODUTOR");
                operacao = DCTipoOperacao.Inclusao;
            }

            switch (operacao)
            {
                case DCTipoOperacao.Inclusao:
                    // Parameter order must follow the column list of the INSERT below.
                    parametros = new object[] { tecnicoDoProdutor.idLocal, 
                                                tecnicoDoProdutor.idTecnicoDoProdutor,
                                                tecnicoDoProdutor.dataTermino,
                                                tecnicoDoProdutor.idTecnicoAgronomo
                                             };
                    linhasAfetadas = Insert("INSERT  INTO TECNICODOPRODUTOR(IDLOCAL, \r\n                                                                        IDTECNICODOPRODUTOR, \r\n                                                                        DATATERMINO, \r\n                                                                        IDTECNICOAGRONOMO) \r\n                                                            VALUES (?, ?, ?, ?)", parametros, true, true);

                    // Runs whatever the insert returned, and its own result does not affect this
                    // method's return value.
                    InsertOrUpdateUsuariolocal(tecnicoDoProdutor, DCTipoOperacao.Inclusao);
                    break;
                case DCTipoOperacao.Alteracao:
                    // idTecnicoDoProdutor is placed last because it fills the WHERE placeholder,
                    // not a SET column.
                    parametros = new object[] { tecnicoDoProdutor.idLocal,
                                                tecnicoDoProdutor.dataTermino,
                                                tecnicoDoProdutor.idTecnicoAgronomo,
                                                tecnicoDoProdutor.idTecnicoDoProdutor
                                              }; 
				linhasAfetadas = Execute(@"UPDATE TECNICODOPRODUTOR
                                        SET IDLOCAL = ?, 
                                            DATATERMINO = ?, 
                                            IDTECNICOAGRONOMO = ?
                                      WHERE IDTECNICODOPRODUTOR = ?", parametros, true);

                    InsertOrUpdateUsuariolocal(tecnicoDoProdutor, DCTipoOperacao.Alteracao);
                    break;
            }

            // True when the main statement touched at least one row. An update for an id with no
            // stored row gives false, yet the USUARIOLOCAL update above still ran.
            return linhasAfetadas > 0;
        }

        /// <summary>
        /// Writes the USUARIOLOCAL row for a link, using idTecnicoAgronomo as IDUSUARIO and
        /// dataTermino as DATAFIMVIGENCIA. DATAINICIOVIGENCIA takes Contexto's current date and
        /// time.
        /// </summary>
        private void InsertOrUpdateUsuariolocal(TecnicoDoProdutor tecnicoDoProdutor, DCTipoOperacao TipoOperacao)
        {
            object[] parametros;

            if (TipoOperacao == DCTipoOperacao.Inclusao)
            {
                // The access row is keyed by idTecnicoDoProdutor in both branches, so the update
                // finds the row this insert created. The ERP key is "TDP" plus idTecnicoAgronomo,
                // e.g. 57 gives "TDP57".
                parametros = new object[] { tecnicoDoProdutor.idTecnicoDoProdutor,
                                            tecnicoDoProdutor.idLocal, 
                                            tecnicoDoProdutor.idTecnicoAgronomo, 
                                            Contexto.Instance.DataHoraAtual,
                                            tecnicoDoProdutor.dataTermino,
                                            "TDP" + tecnicoDoProdutor.idTecnicoAgronomo.ToString() };

                Insert("INSERT INTO USUARIOLOCAL(IDUSUARIOLOCAL, \r\n                                                  IDLOCAL, \r\n                                                  IDUSUARIO, \r\n                                                  DATAINICIOVIGENCIA, \r\n                                                  DATAFIMVIGENCIA, \r\n                                                  CHAVEERP)\r\n                                        VALUES (?, ?, ?, ?, ?, ?)", parametros, true, true);
            }
            else
            {
                // The update overwrites DATAINICIOVIGENCIA with the current time on every call and
                // leaves CHAVEERP as the insert set it.
                parametros = new object[] { tecnicoDoProdutor.idLocal, 
                                            tecnicoDoProdutor.idTecnicoAgronomo,
                                            Contexto.Instance.DataHoraAtual,
                                            tecnicoDoProdutor.dataTermino,
                                            tecnicoDoProdutor.idTecnicoDoProdutor };

                Execute("UPDATE USUARIOLOCAL SET IDLOCAL = ?, \r\n                                                  IDUSUARIO = ?, \r\n                                                  DATAINICIOVIGENCIA = ?, \r\n                                                  DATAFIMVIGENCIA = ?\r\n                                    WHERE IDUSUARIOLOCAL = ?", parametros, true);
            }
        }
    }
}
