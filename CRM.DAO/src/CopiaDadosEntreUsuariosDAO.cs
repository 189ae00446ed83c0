/*
 * Reads and writes records of data copied between users and the consistency rows tied to each
 * copy. Salvar inserts a copy record only when GetPorID finds none with its ID, and the two
 * readers join USUARIO three times to add the logins of the copying, origin and destination users.
 * PersisteDadosConsistencia picks one pair of private SQL builders from the copied item, runs it
 * for the origin and the destination user, and inserts one consistency row for each description
 * the origin has and the destination lacks. All of those statements share a single ISQLQuery, and
 * PopulaGridConsistencia reads the rows back. The Verificar methods list the origin user's
 * currently valid links, where a null end date counts as an open period.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using Drarator.Commom;


namespace CRM.DAO.dao
{
    /// <summary>
    /// Every method opens its query through Contexto.Util.SQLQueryNewInstance with the
    /// TransactionDB held by the base class, so all statements run in the caller's transaction when
    /// one was passed in.
    /// </summary>
    public class CopiaDadosEntreUsuariosDAO : AbstractDAO<CopiaDadosEntreUsuarios>
    {
        /// <summary>
        /// Both arguments go straight to the base. The Controller stored there is what
        /// InsertConsistencia asks for new consistency IDs.
        /// </summary>
        public CopiaDadosEntreUsuariosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Insert-only save: if a row with this ID already exists, nothing is written and no update
        /// happens. The ID must already be set by the caller, because Inserir stores it as given.
        /// The boolean from Inserir is not passed back.
        /// </summary>
        public void Salvar(CopiaDadosEntreUsuarios CopiaDadosEntreUsuarios)
        {
            var _CopiaDadosEntreUsuarios = this.GetPorID(CopiaDadosEntreUsuarios.IDCopiaDadosEntreUsuarios);
            if (_CopiaDadosEntreUsuarios == null)
            {
                Inserir(CopiaDadosEntreUsuarios);
            }
        }
        /// <summary>
        /// Returns the copy record with the given ID plus the three logins, or the default that
        /// OpenFirstOrDefault gives when no row matches. Salvar treats that empty result as not yet
        /// stored. LEFT JOINs keep the record even when a referenced user row is missing, with that
        /// login left empty.
        /// </summary>
        public CopiaDadosEntreUsuarios GetPorID(long IDCOPIADADOSENTREUSUARIOS)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT  CDEU.IDCOPIADADOSENTREUSUARIOS,
                                     CDEU.IDUSUARIODACOPIA,
                                     COPIA.LOGIN AS USUARIODACOPIA_LOGIN,
                                     CDEU.IDUSUARIOORIGEM,
                                     ORIGEM.LOGIN AS USUARIOORIGEM_LOGIN,
                                     CDEU.IDUSUARIODESTINO,
                                     DESTINO.LOGIN AS USUARIODESTINO_LOGIN,
                                     CDEU.ITEMCOPIADO,
                                     CDEU.DATACOPIA
                                FROM COPIADADOSENTREUSUARIOS CDEU
				                    LEFT JOIN USUARIO COPIA ON CDEU.IDUSUARIODACOPIA = COPIA.IDUSUARIO
                                    LEFT JOIN USUARIO ORIGEM ON CDEU.IDUSUARIOORIGEM = ORIGEM.IDUSUARIO
                                    LEFT JOIN USUARIO DESTINO ON CDEU.IDUSUARIODESTINO = DESTINO.IDUSUARIO
                                    WHERE CDEU.IDCOPIADADOSENTREUSUARIOS = @IDCOPIADADOSENTREUSUARIOS";
                // The key matches the @IDCOPIADADOSENTREUSUARIOS placeholder, so the ID is sent as
                // a parameter and not as SQL text.
                oSQL.ParamByName["IDCOPIADADOSENTREUSUARIOS"] = IDCOPIADADOSENTREUSUARIOS;
                return oSQL.OpenFirstOrDefault<CopiaDadosEntreUsuarios>();
            }
        }
        /// <summary>
        /// Returns every copy record with the same columns and joins as GetPorID, with no filter
        /// and no ORDER BY, so row order is up to the database.
        /// </summary>
        public List<CopiaDadosEntreUsuarios> GetListaCopiaDadosEntreUsuarios()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT CDEU.IDCOPIADADOSENTREUSUARIOS,
                                     CDEU.IDUSUARIODACOPIA,
                                     COPIA.LOGIN AS USUARIODACOPIA_LOGIN,
                                     CDEU.IDUSUARIOORIGEM,
                                     ORIGEM.LOGIN AS USUARIOORIGEM_LOGIN,
                                     CDEU.IDUSUARIODESTINO,
                                     DESTINO.LOGIN AS USUARIODESTINO_LOGIN,
                                     CDEU.ITEMCOPIADO,
                                     CDEU.DATACOPIA
                                FROM COPIADADOSENTREUSUARIOS CDEU
				                    LEFT JOIN USUARIO COPIA ON CDEU.IDUSUARIODACOPIA = COPIA.IDUSUARIO
                                    LEFT JOIN USUARIO ORIGEM ON CDEU.IDUSUARIOORIGEM = ORIGEM.IDUSUARIO
                                    LEFT JOIN USUARIO DESTINO ON CDEU.IDUSUARIODESTINO = DESTINO.IDUSUARIO";
                return oSQL.Open<CopiaDadosEntreUsuarios>();
            }
        }

        /// <summary>
        /// Reads the consistency rows written by PersisteDadosConsistencia for one copy. Only the
        /// destination login, item and consistency columns are filled on the returned objects. The
        /// string ID is converted with Convert.ToInt64, so a non-numeric value throws a
        /// FormatException before the query runs, and a null string becomes 0.
        /// </summary>
        public List<CopiaDadosEntreUsuarios> PopulaGridConsistencia(string IDCopiaDadosEntreUsuarios)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT 
                                USUARIODESTINO_LOGIN, 
                                ITEMCOPIADO,
                                CONSISTENCIA
                                    FROM COPIADADOSENTREUSUARIOSCONSISTENCIA
                                WHERE IDCOPIADADOSENTREUSUARIOS = " + Convert.ToInt64(IDCopiaDadosEntreUsuarios);
                return oSQL.Open<CopiaDadosEntreUsuarios>();
            }
        }

        /// <summary>
        /// Records, for one copy, what the origin user has for the chosen item and the destination
        /// user does not. ItemCopiado must equal one of the eleven strings tested below. If it
        /// matches none, retorno stays null and Except throws ArgumentNullException. Both user IDs
        /// are strings that each builder turns into longs.
        /// </summary>
        public void PersisteDadosConsistencia(string IdUsuarioDestino, string IDUsuarioOrigem, string IDCopiaDadosEntreUsuarios, string ItemCopiado)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // Runs first, before oSQL.SQL is replaced, and gives the login that is stored on
                // every consistency row this call inserts.
                oSQL.SQL = @"SELECT LOGIN FROM USUARIO WHERE IDUSUARIO = " + Convert.ToInt64(IdUsuarioDestino);
                Usuario usuario = oSQL.Open<Usuario>().FirstOrDefault();

                // retorno collects the origin user's descriptions and temp the destination's. Open
                // returns a List, so each query has already run before oSQL.SQL is overwritten.
                // Only the Select projections are deferred until the foreach.
                IEnumerable<string> retorno = null, temp = null;

                // Each item has its own if, not else-if. Each branch runs the same builder for the
                // origin first and then for the destination.
                if (ItemCopiado == Drarator.Commom.TZ.TXT_FILIAL())
                {
                    oSQL.SQL = this.GetConsistenciaFilial(IDUsuarioOrigem);
                    retorno = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                    oSQL.SQL = this.GetConsistenciaFilial(IdUsuarioDestino);
                    temp = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                }
                if (ItemCopiado == Drarator.Commom.TZ.TXT_CENTRODECUSTO())
                {
                    oSQL.SQL = this.GetConsistenciaCentroDeCusto(IDUsuarioOrigem);
                    retorno = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                    oSQL.SQL = this.GetConsistenciaCentroDeCusto(IdUsuarioDestino);
                    temp = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                }
                if (ItemCopiado == Drarator.Commom.TZ.TXT_CLASSEDEPRODUTO())
                {
                    oSQL.SQL = this.GetConsistenciaClasseDeProduto(IDUsuarioOrigem);
                    retorno = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                    oSQL.SQL = this.GetConsistenciaClasseDeProduto(IdUsuarioDestino);
                    temp = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                }
                if (ItemCopiado == Drarator.Commom.TZ.TXT_PRODUTO())
                {
                    oSQL.SQL = this.GetConsistenciaProduto(IDUsuarioOrigem);
                    retorno = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                    oSQL.SQL = this.GetConsistenciaProduto(IdUsuarioDestino);
                    temp = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                }
                if (ItemCopiado == Drarator.Commom.TZ.TXT_REGIAO())
                {
                    oSQL.SQL = this.GetConsistenciaRegiao(IDUsuarioOrigem);
                    retorno = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                    oSQL.SQL = this.GetConsistenciaRegiao(IdUsuarioDestino);
                    temp = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                }
                // Both profile branches use the same builder: "W" picks the web label and filters
                // PERFILACESSOWEB.AMBIENTE = 'W', while "M" filters 'M'.
                if (ItemCopiado == Drarator.Commom.TZ.MSG_PERFILDEACESSOWEB())
                {
                    oSQL.SQL = this.GetConsistenciaPerfil(IDUsuarioOrigem, "W");
                    retorno = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                    oSQL.SQL = this.GetConsistenciaPerfil(IdUsuarioDestino, "W");
                    temp = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                }
                if (ItemCopiado == Drarator.Commom.TZ.MSG_PERFILDEACESSOMOVEL())
                {
                    oSQL.SQL = this.GetConsistenciaPerfil(IDUsuarioOrigem, "M");
                    retorno = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                    oSQL.SQL = this.GetConsistenciaPerfil(IdUsuarioDestino, "M");
                    temp = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                }
                if (ItemCopiado == Drarator.Commom.TZ.TXT_CONFIGURACAODEESTOQUE())
                {
                    oSQL.SQL = this.GetConsistenciaConfiguracaoDeEstoque(IDUsuarioOrigem);
                    retorno = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                    oSQL.SQL = this.GetConsistenciaConfiguracaoDeEstoque(IdUsuarioDestino);
                    temp = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                }
                if (ItemCopiado == Drarator.Commom.TZ.TXT_DESPESADEVIAGEM())
                {
                    oSQL.SQL = this.GetConsistenciaDespesaViagem(IDUsuarioOrigem);
                    retorno = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                    oSQL.SQL = this.GetConsistenciaDespesaViagem(IdUsuarioDestino);
                    temp = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                }
                if (ItemCopiado == Drarator.Commom.TZ.TXT_AREASDENEGOCIO())
                {
                    oSQL.SQL = this.GetConsistenciaAreaDeNegocio(IDUsuarioOrigem);
                    retorno = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                    oSQL.SQL = this.GetConsistenciaAreaDeNegocio(IdUsuarioDestino);
                    temp = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                }
                if (ItemCopiado == Drarator.Commom.TZ.TXT_VIAGEM())
                {
                    oSQL.SQL = this.GetConsistenciaTipoDeViagem(IDUsuarioOrigem);
                    retorno = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                    oSQL.SQL = this.GetConsistenciaTipoDeViagem(IdUsuarioDestino);
                    temp = oSQL.Open<CopiaDadosEntreUsuarios>().Select(x => x.Consistencia);
                }

                // Except yields the distinct origin descriptions missing from the destination,
                // compared with the default case-sensitive string equality, and the Where drops
                // nulls left by LEFT JOINs that found no match. Example: origin {"A","B","B",null}
                // and destination {"B"} give only "A", so one row is inserted. Descriptions only
                // the destination has are never recorded.
                foreach (var consistenciaItemSoParaRemessa in retorno.Except(temp).Where(x => { return x != null; }))
                {
                    // InsertConsistencia only sets the SQL and parameters on the shared oSQL. The
                    // ExecSQL right after it is what writes the row, so these two calls must stay
                    // in this order, and each pass overwrites the previous parameters.
                    InsertConsistencia(oSQL, IdUsuarioDestino, usuario, consistenciaItemSoParaRemessa, IDCopiaDadosEntreUsuarios, ItemCopiado);
                    oSQL.ExecSQL();
                }
            }
        }

        /// <summary>
        /// Branch descriptions, through FILIAL to LOCAL, for one user. Because the joins start from
        /// USUARIO as LEFT JOINs, a user with no branch still yields one row with a null
        /// description, which PersisteDadosConsistencia filters out. The ID is converted to long
        /// before it is concatenated, so a non-numeric string throws before any SQL is built.
        /// </summary>
        private string GetConsistenciaFilial(string IDUsuario)
        {
            return @"SELECT DISTINCT
                                     L.DESCRICAO AS CONSISTENCIA
                                     
                                FROM USUARIO U
				                    LEFT JOIN USUARIOFILIAL UF ON UF.IDUSUARIO = U.IDUSUARIO
				                    LEFT JOIN FILIAL F ON UF.IDFILIAL = F.IDFILIAL
				                    LEFT JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                WHERE U.IDUSUARIO = " + Convert.ToInt64(IDUsuario);
        }

        /// <summary>
        /// Inner joins, so a user with no cost centre yields no rows at all. An empty origin list
        /// then inserts nothing.
        /// </summary>
        private string GetConsistenciaCentroDeCusto(string IDUsuario)
        {
            return @"SELECT DISTINCT 
	                                CC.DESCRICAO AS CONSISTENCIA
                                        FROM USUARIO U
                                        INNER JOIN USUARIOCENTRODECUSTO UCC ON UCC.IDUSUARIO = U.IDUSUARIO
                                        INNER JOIN CENTRODECUSTO CC ON CC.IDCENTRODECUSTO = UCC.IDCENTRODECUSTO
                WHERE U.IDUSUARIO = " + Convert.ToInt64(IDUsuario);
        }

        /// <summary>
        /// Starts from USUARIOPRODUTO, so rows that carry a product but no class give a null
        /// description through the LEFT JOIN, and those are dropped later. DISTINCT collapses a
        /// class linked several times.
        /// </summary>
        private string GetConsistenciaClasseDeProduto(string IDUsuario)
        {
            return @"SELECT DISTINCT
                                CP.DESCRICAO AS CONSISTENCIA
                            FROM USUARIOPRODUTO UP
				                LEFT JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = UP.IDCLASSEDEPRODUTO
				                LEFT JOIN USUARIO U ON U.IDUSUARIO = UP.IDUSUARIO
                WHERE U.IDUSUARIO = " + Convert.ToInt64(IDUsuario);
        }

        /// <summary>
        /// Same shape as the class query, but joined to PRODUTO, so rows without a product give
        /// null descriptions that the caller ignores.
        /// </summary>
        private string GetConsistenciaProduto(string IDUsuario)
        {
            return @"SELECT DISTINCT 
                                P.DESCRICAO AS CONSISTENCIA
                            FROM USUARIOPRODUTO UP
				                LEFT JOIN PRODUTO P ON P.IDPRODUTO = UP.IDPRODUTO
				                LEFT JOIN USUARIO U ON U.IDUSUARIO = UP.IDUSUARIO
                WHERE U.IDUSUARIO = " + Convert.ToInt64(IDUsuario);
        }

        /// <summary>
        /// Region names, with no DISTINCT. Duplicates do not matter, because Except already returns
        /// distinct values.
        /// </summary>
        private string GetConsistenciaRegiao(string IDUsuario)
        {
            return @"SELECT  
                                R.NOME AS CONSISTENCIA
                                FROM USUARIOREGIAO UR  
                                LEFT JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO 
                                LEFT JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO
                WHERE U.IDUSUARIO = " + Convert.ToInt64(IDUsuario);
        }

        /// <summary>
        /// Any TipoPerfil other than "W" gets the mobile label, but the AMBIENTE filter still uses
        /// the value as passed. The query also returns a login and an item label, yet
        /// PersisteDadosConsistencia reads only CONSISTENCIA from the results.
        /// </summary>
        private string GetConsistenciaPerfil(string IDUsuario, string TipoPerfil)
        {
            string CopiandoPerfil = (TipoPerfil == "W") ? "PERFIL DE ACESSO WEB" : "PERFIL DE ACESSO MOVEL";
            return @"SELECT DISTINCT U.LOGIN AS USUARIODESTINO_LOGIN, 
                                '" + CopiandoPerfil + @"' AS ITEMCOPIADO, 
                                PAW.DESCRICAO AS CONSISTENCIA 
			                    FROM PERFILUSUARIOFILIALWEB PU
			                    INNER JOIN PERFILACESSOWEB PAW ON PAW.IDPERFILACESSOWEB = PU.IDPERFILACESSOWEB
			                    LEFT JOIN USUARIO U ON U.IDUSUARIO = PU.IDUSUARIO
                WHERE U.IDUSUARIO = " + Convert.ToInt64(IDUsuario) + @"
                AND PAW.AMBIENTE = '" + TipoPerfil + "'";
        }

        /// <summary>
        /// Builds four ordered parts: ORDEM 1 and 3 are one row each, made from the two stock-check
        /// flags (1 or 0 choose a label, and any other value gives a null that the caller drops).
        /// ORDEM 2 and 4 list each exception registrant as label, space and description, joined
        /// with ||. Example: origin flag 1 and destination flag 0 give different part-1 strings, so
        /// the origin's label is recorded. UNION removes duplicate rows across the parts.
        /// </summary>
        private string GetConsistenciaConfiguracaoDeEstoque(string IDUsuario)
        {
            return @"SELECT CONSISTENCIA, ORDEM FROM (
                        SELECT
                            CASE 
                            WHEN CONSULTAESTOQUE = 1 THEN '" + Drarator.Commom.TZ.TXT_CHECKBOXCONSULTAESTOQUEEMPEDIDOMARCADA() + @"'
                            WHEN CONSULTAESTOQUE = 0 THEN '" + Drarator.Commom.TZ.TXT_CHECKBOXCONSULTAESTOQUEEMPEDIDODESMARCADA() + @"'
                            END AS CONSISTENCIA,
                            1 AS ORDEM
                            FROM USUARIO U
                            WHERE U.IDUSUARIO = " + Convert.ToInt64(IDUsuario) + @"
                        UNION
                        SELECT
                            '" + Drarator.Commom.TZ.TXT_EXCECAODECONSULTAESTOQUEEMPEDIDO() + @" ' || R.DESCRICAO AS CONSISTENCIA,
                            2 AS ORDEM
                            FROM USUARIO U
                            INNER JOIN USUARIOREGISTRANTEEXCECOESPEDIDO UREP ON UREP.IDUSUARIO = U.IDUSUARIO
                            INNER JOIN REGISTRANTE R ON R.IDREGISTRANTE = UREP.IDREGISTRANTE
                            WHERE U.IDUSUARIO = " + Convert.ToInt64(IDUsuario) + @"
                        UNION
                        SELECT
                            CASE 
                            WHEN CONSULTAESTOQUETABELAPRECOESTOQUE = 1 THEN '" + Drarator.Commom.TZ.TXT_CHECKBOXCONSULTAESTOQUEEMCONSULTADETABELAPRECOESTOQU() + @"'
                            WHEN CONSULTAESTOQUETABELAPRECOESTOQUE = 0 THEN '" + Drarator.Commom.TZ.TXT_CHECKBOXCONSULTAESTOQUEEMCONSULTADETABELAPRECOESTOQ2() + @"'
                            END AS CONSISTENCIA,
                            3 AS ORDEM
                            FROM USUARIO U
                            WHERE U.IDUSUARIO = " + Convert.ToInt64(IDUsuario) + @"
                        UNION
                        SELECT
                            '" + Drarator.Commom.TZ.TXT_EXCECAODECONSULTAESTOQUEEMCONSULTADETABELAPRECOESTO() + @" ' || R.DESCRICAO AS CONSISTENCIA,
                            4 AS ORDEM
                            FROM USUARIO U
                            INNER JOIN USUARIOREGISTRANTEEXCECOESTABELA URET ON URET.IDUSUARIO = U.IDUSUARIO
                            INNER JOIN REGISTRANTE R ON R.IDREGISTRANTE = URET.IDREGISTRANTE
                            WHERE U.IDUSUARIO = " + Convert.ToInt64(IDUsuario) + @"
                    ) QUERY ORDER BY ORDEM";
        }
        /// <summary>
        /// Part 1 is the monthly limit label, a space and the value of DESPESAVIAGEMMENSAL. Part 2
        /// lists the expense descriptions linked to the user. Example: limits 500 and 800 give two
        /// different strings, so the origin's limit line is recorded.
        /// </summary>
        private string GetConsistenciaDespesaViagem(string IDUsuario)
        {
            return @"
                SELECT CONSISTENCIA FROM (
                        SELECT 
                            '" + Drarator.Commom.TZ.TXT_LIMITEDEDESPESATOTALMENSAL() + @" ' || DESPESAVIAGEMMENSAL AS CONSISTENCIA, 
                            1 AS ORDEM 
                        FROM USUARIO 
                        WHERE IDUSUARIO = " + Convert.ToInt64(IDUsuario) + @"
                    UNION
                        SELECT 
                            D.DESCRICAO AS CONSISTENCIA, 
                            2 AS ORDEM 
                        FROM USUARIODESPESA UD
                        INNER JOIN DESPESA D ON D.IDDESPESA = UD.IDDESPESA
                        WHERE UD.IDUSUARIO = " + Convert.ToInt64(IDUsuario) + @" 
                ) QUERY ORDER BY ORDEM ";
        }
        /// <summary>
        /// Business-area descriptions linked to the user through USUARIOAREADENEGOCIO. There is no
        /// DISTINCT and no validity filter here.
        /// </summary>
        private string GetConsistenciaAreaDeNegocio(string IDUsuario)
        {
            return @"
                SELECT AN.DESCRICAO AS CONSISTENCIA FROM USUARIOAREADENEGOCIO UAN
                INNER JOIN AREADENEGOCIO AN ON AN.IDAREADENEGOCIO = UAN.IDAREADENEGOCIO
                WHERE IDUSUARIO = " + Convert.ToInt64(IDUsuario) + @" ";
        }
        /// <summary>
        /// Travel-type descriptions linked to the user through USUARIOTIPODEVIAGEM. These are
        /// compared by text only, like every other builder.
        /// </summary>
        private string GetConsistenciaTipoDeViagem(string IDUsuario)
        {
            return @"
                SELECT TV.DESCRICAO AS CONSISTENCIA FROM USUARIOTIPODEVIAGEM UTV
                INNER JOIN TIPODEVIAGEM TV ON TV.IDTIPODEVIAGEM = UTV.IDTIPODEVIAGEM
                WHERE IDUSUARIO = " + Convert.ToInt64(IDUsuario) + @" ";
        }

        /// <summary>
        /// Writes one copy record with the caller's ID and date and returns true only when ExecSQL
        /// reports exactly one affected row.
        /// </summary>
        private bool Inserir(CopiaDadosEntreUsuarios CopiaDadosEntreUsuarios)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"INSERT
                                    INTO COPIADADOSENTREUSUARIOS (IDCOPIADADOSENTREUSUARIOS,		                                                            
		                                                  IDUSUARIODACOPIA,
		                                                  IDUSUARIOORIGEM,		                                                          		                                                               
		                                                  IDUSUARIODESTINO,
		                                                  ITEMCOPIADO,
                                                          DATACOPIA)
	                              VALUES (@IDCOPIADADOSENTREUSUARIOS,
	                                      @IDUSUARIODACOPIA,
	                                      @IDUSUARIOORIGEM,	                                                                 
	                                      @IDUSUARIODESTINO,
	                                      @ITEMCOPIADO,
                                          @DATACOPIA)";

                oSQL.ParamByName["IDCOPIADADOSENTREUSUARIOS"] = CopiaDadosEntreUsuarios.IDCopiaDadosEntreUsuarios;
                oSQL.ParamByName["IDUSUARIODACOPIA"] = CopiaDadosEntreUsuarios.IDUsuarioDaCopia;
                oSQL.ParamByName["IDUSUARIOORIGEM"] = CopiaDadosEntreUsuarios.IDUsuarioOrigem;
                oSQL.ParamByName["IDUSUARIODESTINO"] = CopiaDadosEntreUsuarios.IDUsuarioDestino;
                oSQL.ParamByName["ITEMCOPIADO"] = CopiaDadosEntreUsuarios.ItemCopiado;
                oSQL.ParamByName["DATACOPIA"] = CopiaDadosEntreUsuarios.DataCopia;
                return oSQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Only prepares the insert on the oSQL it receives and does not run it, so the caller must
        /// call ExecSQL afterwards. It relies on usuario having been loaded, because the login is
        /// read from it.
        /// </summary>
        private void InsertConsistencia(ISQLQuery oSQL, string idDestino, Usuario usuario, string Consistencia, string IDCopiaDadosEntreUsuarios, string itemCopiado)
        {
            oSQL.SQL = @"INSERT
                                    INTO COPIADADOSENTREUSUARIOSCONSISTENCIA (IDCOPIADADOSENTREUSUARIOSCONSISTENCIA,
                                                          IDCOPIADADOSENTREUSUARIOS,
		                                                  IDUSUARIODESTINO,		                                                          		                                                               
		                                                  USUARIODESTINO_LOGIN,
		                                                  CONSISTENCIA,
                                                          ITEMCOPIADO)
	                              VALUES (@IDCOPIADADOSENTREUSUARIOSCONSISTENCIA,
                                          @IDCOPIADADOSENTREUSUARIOS,
	                                      @IDUSUARIODESTINO,	                                                                 
	                                      @USUARIODESTINO_LOGIN,
	                                      @CONSISTENCIA,
                                          @ITEMCOPIADO)";


            // A fresh ID is requested for each row from the Controller, given the table and key
            // column names.
            oSQL.ParamByName["IDCOPIADADOSENTREUSUARIOSCONSISTENCIA"] = this.Controller.GetNextID("COPIADADOSENTREUSUARIOSCONSISTENCIA", "IDCOPIADADOSENTREUSUARIOSCONSISTENCIA");
            // idDestino is converted again here, with the same FormatException on non-numeric
            // text.
            oSQL.ParamByName["IDUSUARIODESTINO"] = Convert.ToInt64(idDestino);
            oSQL.ParamByName["IDCOPIADADOSENTREUSUARIOS"] = Convert.ToInt64(IDCopiaDadosEntreUsuarios);
            oSQL.ParamByName["USUARIODESTINO_LOGIN"] = usuario.Login;
            oSQL.ParamByName["CONSISTENCIA"] = Consistencia;
            oSQL.ParamByName["ITEMCOPIADO"] = itemCopiado;
        }

        /// <summary>
        /// Active branch links for the origin user. CURRENT_TIMESTAMP must lie between the start
        /// date and the end date, and a null end is replaced by the current time, so it counts as
        /// open. Example: a link started yesterday with no end is returned, one that ended
        /// yesterday is not, and one starting tomorrow is not.
        /// </summary>
        public List<UsuarioFilial> VerificarUsuarioFilial(long IDUsuarioOrigem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT
                               UF.IDFILIAL
                            FROM USUARIOFILIAL UF
                            WHERE CURRENT_TIMESTAMP BETWEEN UF.DATAINICIOVIGENCIA
                            AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_TIMESTAMP)
                            AND  UF.IDFILIAL IS NOT NULL
                            AND UF.IDUSUARIO = @IDUSUARIO";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuarioOrigem;
                return oSQL.Open<UsuarioFilial>();
            }
        }
        /// <summary>
        /// Same validity window on USUARIOCENTRODECUSTO, with its columns left unqualified. Only
        /// IDCENTRODECUSTO is selected, so the other Usuario properties stay at their defaults.
        /// </summary>
        public List<Usuario> VerificarUsuarioCentroDeCusto(long IDUsuarioOrigem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT
                              UCC.IDCENTRODECUSTO
                            FROM USUARIOCENTRODECUSTO UCC
                            WHERE CURRENT_TIMESTAMP BETWEEN DATAINICIOVIGENCIA
                            AND COALESCE(DATAFIMVIGENCIA, CURRENT_TIMESTAMP) 
                            AND UCC.IDCENTRODECUSTO IS NOT NULL
                            AND UCC.IDUSUARIO = @IDUSUARIO";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuarioOrigem;
                return oSQL.Open<Usuario>();
            }
        }
        /// <summary>
        /// Active region links for the origin user, with the same open-ended validity rule and rows
        /// without a region left out.
        /// </summary>
        public List<Usuario> VerificarUsuarioRegiao(long IDUsuarioOrigem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT
                                UR.IDREGIAO
                            FROM USUARIOREGIAO UR
                            WHERE CURRENT_TIMESTAMP BETWEEN UR.DATAINICIOVIGENCIA
                            AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_TIMESTAMP) 
                            AND UR.IDREGIAO IS NOT NULL 
                            AND UR.IDUSUARIO = @IDUSUARIO";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuarioOrigem;
                return oSQL.Open<Usuario>();
            }
        }
        /// <summary>
        /// ILIKE '%W%' is a case-insensitive containment test, so an AMBIENTE such as 'WM' matches
        /// here and also in the mobile query. GetConsistenciaPerfil compares AMBIENTE exactly
        /// instead.
        /// </summary>
        public List<Usuario> VerificarPerfilAcessoWeb(long IDUsuarioOrigem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT
                            UPW.IDPERFILACESSOWEB,
                            PFW.AMBIENTE
                            FROM PERFILUSUARIOFILIALWEB UPW
                            JOIN PERFILACESSOWEB PFW USING(IDPERFILACESSOWEB)
                            WHERE CURRENT_TIMESTAMP BETWEEN UPW.DATAINICIOVIGENCIA AND COALESCE(UPW.DATAFIMVIGENCIA, CURRENT_TIMESTAMP)
                            AND UPW.IDPERFILACESSOWEB  IS NOT NULL AND PFW.AMBIENTE ILIKE '%W%'
                            AND UPW.IDUSUARIO = @IDUSUARIO";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuarioOrigem;
                return oSQL.Open<Usuario>();
            }
        }
        /// <summary>
        /// Same query as the web version, but it keeps profiles whose AMBIENTE contains M in either
        /// case.
        /// </summary>
        public List<Usuario> VerificarPerfilAcessoMobile(long IDUsuarioOrigem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @" SELECT
                                UPW.IDPERFILACESSOWEB,
                                PFW.AMBIENTE
                                FROM PERFILUSUARIOFILIALWEB UPW
                                JOIN PERFILACESSOWEB PFW USING(IDPERFILACESSOWEB)
                                WHERE CURRENT_TIMESTAMP BETWEEN UPW.DATAINICIOVIGENCIA AND COALESCE(UPW.DATAFIMVIGENCIA, CURRENT_TIMESTAMP)
                                AND UPW.IDPERFILACESSOWEB  IS NOT NULL AND PFW.AMBIENTE ILIKE '%M%'
                                AND UPW.IDUSUARIO = @IDUSUARIO";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuarioOrigem;
                return oSQL.Open<Usuario>();
            }
        }
        /// <summary>
        /// Product-class links read from USUARIOPRODUTO, keeping only active rows with a non-null
        /// class.
        /// </summary>
        public List<Usuario> VerificarUsuarioClasseProduto(long IDUsuarioOrigem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT
                                UCP.IDCLASSEDEPRODUTO
                                FROM USUARIOPRODUTO UCP
                                WHERE CURRENT_TIMESTAMP BETWEEN UCP.DATAINICIOVIGENCIA AND COALESCE(UCP.DATAFIMVIGENCIA, CURRENT_TIMESTAMP)
                                AND UCP.IDCLASSEDEPRODUTO IS  NOT NULL 
                                AND UCP.IDUSUARIO = @IDUSUARIO";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuarioOrigem;
                return oSQL.Open<Usuario>();
            }
        }
        /// <summary>
        /// Product links from the same USUARIOPRODUTO table, keeping only active rows with a
        /// non-null product. A row holding both a class and a product appears in both lists.
        /// </summary>
        public List<Usuario> VerificarUsuarioProduto(long IDUsuarioOrigem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT
                                UP.IDPRODUTO
                                FROM USUARIOPRODUTO UP
                                WHERE CURRENT_TIMESTAMP BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_TIMESTAMP)
                                AND UP.IDPRODUTO IS  NOT NULL
                                AND UP.IDUSUARIO = @IDUSUARIO";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuarioOrigem;
                return oSQL.Open<Usuario>();
            }
        }

    }
}
