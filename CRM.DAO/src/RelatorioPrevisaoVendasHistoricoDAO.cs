/*
 * Returns the change history of sales forecasts, one row per product-line change, narrowed by
 * consultant role, user, partner, branch, harvest, month range and a deleted flag.
 * ConsultaDadosRelatorio first turns each optional filter into a SQL fragment string and sets the
 * bound parameters, then builds the final query. The branch, harvest and month filters go inside
 * join conditions; the role, user and partner filters go in the WHERE clause. When no explicit
 * user or partner list is given, the current user's ID from Contexto.Instance scopes the result.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for the forecast-history report; its one query method fills
    /// ContainerPrevisaoDeVendasHistoricoConsulta rows.
    /// </summary>
    public class RelatorioPrevisaoVendasHistoricoDAO : AbstractDAO<ContainerPrevisaoDeVendasHistoricoConsulta>
    {
        /// <summary>
        /// Both optional arguments are passed unchanged to AbstractDAO.
        /// </summary>
        public RelatorioPrevisaoVendasHistoricoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// Filtro must not be null, and its Usuario, Parceiro, Filial and Safra lists must not be
        /// null, because Count is read on each without a check.
        /// </summary>
        public List<ContainerPrevisaoDeVendasHistoricoConsulta> ConsultaDadosRelatorio(ContainerPrevisaoDeVendasHistoricoBusca Filtro)
        {
            using (var lSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // Admins get no role restriction; the fragment stays empty and adds nothing to the
                // WHERE clause.
                string _consultor = "";
                if (!Filtro.UsuarioADM)
                {
                    // A representative sees only forecasts where they are the consultant. A
                    // supervisor sees forecasts for the partners returned by SP_PARCEIROPORUSUARIO
                    // for their ID. Other consultant types add nothing here.
                    switch (Filtro.TipoConsultor)
                    {
                        case ConsultorEnum.Representante:
                            _consultor = $" AND U.IDUSUARIO = {Contexto.Instance.IDUsuario}";
                            break;
                        case ConsultorEnum.Supervisor:
                            _consultor = String.Format(" AND P.IDPARCEIRO IN (SELECT SP_PARCEIROPORUSUARIO({0}))", Contexto.Instance.IDUsuario);
                            break;
                    }
                }

                // Sets @ATIVO for the consultant join, which tests (@ATIVO = -1 OR U.ATIVO =
                // @ATIVO). So -1 turns the active-user check off, and 0 or 1 keeps only inactive
                // or only active consultants.
                switch (Filtro.SituacaoUsuario)
                {
                    case SituacaoUsuarioEnum.Inativo:
                        lSQL.ParamByName["ATIVO"] = 0;
                        break;
                    case SituacaoUsuarioEnum.Ativo:
                        lSQL.ParamByName["ATIVO"] = 1;
                        break;
                    case SituacaoUsuarioEnum.NaoCadastrado:
                        lSQL.ParamByName["ATIVO"] = -1;
                        break;
                }

                string _usuario = "";
                // An explicit user list wins. For IDs 4 and 9 the fragment is AND U.IDUSUARIO IN
                // (4, 9).
                if (Filtro.Usuario.Count > 0)
                {
                    _usuario = " AND U.IDUSUARIO IN (" + string.Join(", ", Filtro.Usuario.Select(x => x.IDUsuario).ToArray()) + ")";
                }
                else
                {
                    // With no list, the result is limited to the users that SP_USUARIOHIERARQUIA
                    // returns for the current user, with the admin flag passed as 1 or 0.
                    _usuario = $" AND U.IDUSUARIO IN (SELECT IDUSUARIO FROM SP_USUARIOHIERARQUIA({Contexto.Instance.IDUsuario}, {(Filtro.UsuarioADM ? 1 : 0)}))";
                }

                // DataFim is read with .Value whenever DataInicio has a value, so both must be set
                // together. Only the date part is bound.
                if (Filtro.DataInicio.HasValue)
                {
                    lSQL.ParamByName["DATAINICIO"] = Filtro.DataInicio.Value.Date;
                    lSQL.ParamByName["DATAFIM"] = Filtro.DataFim.Value.Date;
                }

                string _parceiro = "";
                if (Filtro.Parceiro.Count > 0)
                {
                    // An explicit partner list replaces any default partner scope.
                    _parceiro = " AND P.IDPARCEIRO IN (" + string.Join(", ", Filtro.Parceiro.Select(x => x.IDParceiro).ToArray()) + ")";
                }
                else if (Filtro.TipoConsultor != ConsultorEnum.Supervisor && !Filtro.UsuarioADM)
                {
                    // Non-supervisor, non-admin users with no partner list are limited to their
                    // own partners. Supervisors skip this because _consultor already applies the
                    // same subquery.
                    _parceiro = String.Format(" AND P.IDPARCEIRO IN (SELECT SP_PARCEIROPORUSUARIO({0}))", Contexto.Instance.IDUsuario);
                }

                string _filial = "";
                if (Filtro.Filial.Count > 0)
                {
                    // Placed in the FILIAL join condition. Because it is an inner join, forecasts
                    // at other branches drop out.
                    _filial = " AND F.IDFILIAL IN (" + string.Join(", ", Filtro.Filial.Select(x => x.IDFilial).ToArray()) + ")";
                }

                string _safra = "";
                if (Filtro.Safra.Count > 0)
                {
                    // Placed in the SAFRA inner join, so only forecasts for the listed harvests
                    // stay.
                    _safra = " AND S.IDSAFRA IN (" + string.Join(", ", Filtro.Safra.Select(x => x.IDSafra).ToArray()) + ")";
                }

                // Every other WHERE fragment starts with AND, so the clause needs a leading
                // condition; 1 = 1 includes deleted forecasts as well.
                string _removido = " 1 = 1";
                if (!Filtro.ConsiderarExcluidos)
                {
                    _removido = " PV.REMOVIDO = 0 ";
                }

                // MESANO is stored as MM/YYYY. Prefixing 01/ turns it into the first day of that
                // month, which is used for both the date-range join and the ordering. Dollar
                // columns are the unit value multiplied by quantity; for example, 2.5 times 40
                // gives 100. The class join is a left join, so a product with two classes yields
                // two rows and one with none yields a single row with a null class. Within each
                // product and month, changes are listed newest first.
                lSQL.SQL =
                $@"SELECT U.IDUSUARIO, U.NOME AS NOMEUSUARIO,
									P.IDPARCEIRO, P.NOME AS NOMEPARCEIRO,
									F.IDFILIAL, L.DESCRICAO AS DESCRICAOFILIAL,
									S.IDSAFRA, S.DESCRICAO AS DESCRICAOSAFRA,
									C.IDCLASSEDEPRODUTO, C.DESCRICAO AS DESCRICAOCLASSEDEPRODUTO,
									PV.REMOVIDO,
									PVP.DATAHORA,
									UP.IDUSUARIO AS IDUSUARIOLOG, UP.NOME AS NOMEUSUARIOLOG,
									PR.IDPRODUTO AS IDPRODUTO, PR.DESCRICAO AS DESCRICAOPRODUTO,
									PVP.MESANO,
									PVP.QUANTIDADEANTERIOR,
									PVP.QUANTIDADEATUAL,
									PVP.VALORANTERIOR,
									PVP.VALORATUAL,
									PV.PTAX,
									PVP.VALORANTERIORDOLAR * PVP.QUANTIDADEANTERIOR AS VALORANTERIORDOLAR,
									PVP.VALORATUALDOLAR * PVP.QUANTIDADEATUAL AS VALORATUALDOLAR
								FROM PREVISAOVENDASHISTORICO PV 
									INNER JOIN USUARIO U ON PV.IDCONSULTOR = U.IDUSUARIO AND (@ATIVO = -1 OR U.ATIVO = @ATIVO) 
									INNER JOIN PARCEIRO P ON PV.IDPARCEIRO = P.IDPARCEIRO 
									INNER JOIN FILIAL F ON PV.IDFILIAL = F.IDFILIAL {_filial}
									INNER JOIN LOCAL L ON F.IDLOCAL = L.IDLOCAL
									INNER JOIN SAFRA S ON PV.IDSAFRA = S.IDSAFRA {_safra}
									INNER JOIN PREVISAOVENDASHISTORICOPRODUTO PVP ON PV.IDPREVISAOVENDAS = PVP.IDPREVISAOVENDAS {(Filtro.DataInicio.HasValue ? " AND TO_DATE('01/'||PVP.MESANO,'DD/MM/YYYY') BETWEEN @DATAINICIO AND @DATAFIM " : "")}
									INNER JOIN PRODUTO PR ON PVP.IDPRODUTO = PR.IDPRODUTO
									LEFT JOIN PRODUTOCLASSE PC ON PR.IDPRODUTO = PC.IDPRODUTO
									LEFT JOIN CLASSEDEPRODUTO C ON PC.IDCLASSEDEPRODUTO = C.IDCLASSEDEPRODUTO
									INNER JOIN USUARIO UP ON PVP.IDUSUARIO = UP.IDUSUARIO
								WHERE {_removido} {_consultor} {_usuario} {_parceiro}
								ORDER BY U.NOME, P.NOME, L.DESCRICAO, S.DESCRICAO, C.DESCRICAO,PR.DESCRICAO,TO_DATE('01/'||PVP.MESANO,'DD/MM/YYYY'), PVP.DATAHORA DESC";

                // Runs the assembled query and maps each row by column name onto the container.
                return lSQL.Open<ContainerPrevisaoDeVendasHistoricoConsulta>();
            }
        }
    }
}
