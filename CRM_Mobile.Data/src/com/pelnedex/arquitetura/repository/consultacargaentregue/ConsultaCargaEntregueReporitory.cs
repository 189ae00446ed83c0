/*
 * Supplies the lists for a delivered-load lookup: a partner's locals, the partners the user may
 * see, the active crops, and the loads that match the chosen filters. The local and partner lists
 * embed SQL fragments read from attributes on DCEnums.Procedures entries, with the user and
 * business group ids written into the text. When the context holds TRR region ids, they also get a
 * condition from FilialRegiaoRepository. GetConsultaCargaEntregue builds its WHERE clause from
 * whichever optional filters were given. The last method lists the non-cancelled loads of one crop
 * year together with their partner.
 */
using System.Collections.Generic;
using System;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.filialregiao;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.cultura;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.utils.enuns;
using static com.pelnedex.crm.utils.enuns.Attributes;

namespace com.pelnedex.arquitetura.repository.consultacargaentregue
{
    public class ConsultaCargaEntregueReporitory : Repository
    {
        /// <summary>
        /// Created on the first read of Instance and reused after that.
        /// </summary>
        private static ConsultaCargaEntregueReporitory _Instance;
        public static ConsultaCargaEntregueReporitory Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ConsultaCargaEntregueReporitory();
                }

                return _Instance;
            }
        }

        public List<Local> GetLocais_SeletorCargaEntregue(long IDParceiro)
        {
            // Chooses the label expression placed in {1}. With the flag on, a local with CNPJ
            // '123' and a null description shows as '123 -', because TRIM cuts only the trailing
            // space. A local without a CNPJ falls back to its description.
            bool exibeCNPJnoLocal = MobileContext.Instance.exibeCNPJnoLocal();

            // The Descricao fragment becomes the contents of the IDLOCAL IN (...) list, so it must
            // yield local ids. Its @IDUSUARIO token is replaced with the current user id before
            // formatting.
            string descLocalPorUsuario = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();
            descLocalPorUsuario = descLocalPorUsuario.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());

            string filtroTRR = string.Empty;
            // The condition is written against the alias LOC, which matches the alias used in the
            // query below.
            if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
            {
                filtroTRR = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("LOC");
            }

            // The placeholders are {0} for the allowed-locals fragment, {1} for the label
            // expression and {2} for the optional TRR condition. IDParceiro is the only bound
            // argument.
            string sql = string.Format(@"SELECT LOC.IDLOCAL,
                                                 {1} AS DESC_LOCAL
                                           FROM LOCAL LOC
                                           LEFT JOIN CIDADE ON (LOC.IDCIDADE = CIDADE.IDCIDADE) 
                                           LEFT JOIN UNIDADEFEDERATIVA UF ON (UF.IDUNIDADEFEDERATIVA = CIDADE.IDUNIDADEFEDERATIVA) 
                                          WHERE COALESCE(LOC.ATIVO, 1) = 1 AND LOC.ELIMINADO = 0
                                            AND LOC.IDPARCEIRO = ?
                                            AND LOC.IDLOCAL IN ({0})
                                            {2}
                                          ORDER BY LOC.DESCRICAO",
                                       descLocalPorUsuario,
                                       exibeCNPJnoLocal ? "CASE WHEN LOC.CNPJ IS NULL THEN LOC.DESCRICAO ELSE TRIM(LOC.CNPJ || ' - ' || COALESCE(LOC.DESCRICAO, '')) END" : "LOC.DESCRICAO", 
                                       filtroTRR);
            return Select<Local>(sql, IDParceiro);
        }

        public List<Parceiro> GetParceiros_SeletorCargaEntregue()
        {
            // Here the locals fragment keeps its @IDUSUARIO token. It is replaced in the finished
            // query by the substitution after formatting.
            string descLocalPorUsuario = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();

            // The templates nest: the locals fragment goes into FILTRO, FILTRO goes into CORPO_SP,
            // and CORPO_SP fills the partner IN list.
            string filtroSql = KeyValueAttribute.GetFirst("FILTRO", DCEnums.Procedures.SP_PARCEIROPORUSUARIO).GetValue<string>();
            filtroSql = filtroSql.Replace("@SP_LOCALPORUSUARIO", descLocalPorUsuario);

            string corpoSql = KeyValueAttribute.GetFirst("CORPO_SP", DCEnums.Procedures.SP_PARCEIROPORUSUARIO).GetValue<string>();
            corpoSql = corpoSql.Replace("@FILTRO", filtroSql);

            string filtroTRR = string.Empty;
            if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
            {
                // Here the alias is LOCAL, because the query below joins the table LOCAL without
                // an alias.
                filtroTRR = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("LOCAL");
            }

            // The join produces one row per active local of a partner, and DISTINCT reduces them
            // back to one row per partner.
            string sql = string.Format(@"SELECT DISTINCT P.IDPARCEIRO, 
                                                 P.NOME, 
                                                 P.DESCRICAO, 
                                                 P.NUMEROMATRICULA, 
                                                 P.CODIGO, 
                                                 P.BLOQUEIO, 
                                                 COALESCE(P.NUMEROMATRICULA || '-', '') || P.NOME AS MATRICULANOME, 
                                                 P.IDLOCALPADRAO, 
                                                 P.EMAIL, 
                                                 P.HOMEPAGE, 
                                                 P.TIPOPESSOA, 
                                                 P.OBSERVACAO, 
                                                 CASE 
                                                   WHEN PJ.IDPESSOAJURIDICA IS NULL THEN 0
                                                   ELSE 1
                                                 END AS ISPJ,
                                                 P.BLOQUEADO,
                                                 COALESCE(P.RECEBEPREMIACAO, 0) RECEBEPREMIACAO
                                           FROM PARCEIRO P 
                                          INNER JOIN LOCAL ON (P.IDPARCEIRO = LOCAL.IDPARCEIRO AND COALESCE(LOCAL.ATIVO, 1) = 1 AND LOCAL.ELIMINADO = 0)
                                           LEFT JOIN PESSOAJURIDICA PJ ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO
                                          WHERE COALESCE(P.ATIVO, 1) = 1
                                            AND P.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                            AND P.IDPARCEIRO IN ({0})
                                            {1}
                                          ORDER BY P.NOME",
                                       corpoSql,
                                       filtroTRR);

            // The user and group tokens are replaced in the fully assembled text. This covers the
            // tokens in the main query and any left in the embedded fragments.
            sql = sql.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());
            sql = sql.Replace("@IDGRUPOEMPRESARIAL", MobileContext.Instance.getIdGrupoEmpresarial().ToString());



            return base.Select<Parceiro>(sql);
        }

        /// <summary>
        /// Only crops whose ATIVO is 1 or null are listed, with descriptions in upper case.
        /// </summary>
        public List<Cultura> GetCulturas_SeletorCargaEntregue()
        {
            string sql = @"SELECT IDCULTURA, 
                                            UPPER(DESCRICAO) AS DESCRICAO
                                      FROM CULTURA 
                                     WHERE COALESCE(ATIVO, 1) = 1
                                     ORDER BY DESCRICAO";

            return base.Select<Cultura>(sql);
        }

        /// <summary>
        /// LOCAL reached through FILIAL supplies the branch name shown as FILIAL. LOC_PARCEIRO is
        /// the load's own local and ties the load to the partner. Loads whose CANCELADO is null
        /// count as not cancelled.
        /// </summary>
        public List<Carga> GetConsultaCargaEntregue(long IDParceiro, long? IDLocal, long IDCultura, DateTime? DataInicio, DateTime? DataFim)
        {
            string sql = @"SELECT DATARECEBIMENTO, 
                                   SUBSTR(HORARECEBIMENTO, 1, 5) AS HORARECEBIMENTO, 
                                   QUANTIDADELIQUIDA, 
                                   UM.SIGLA, 
                                   IMPUREZA, 
                                   UMIDADE, 
                                   OUTROS,
                                   PH,
                                   LOCAL.DESCRICAO AS FILIAL,
                                   SAFRA.DESCRICAO AS SAFRA
                            FROM CARGA
                              LEFT JOIN SAFRA ON (CARGA.IDSAFRA = SAFRA.IDSAFRA)
                              INNER JOIN UNIDADEDEMEDIDA UM ON (CARGA.IDUNIDADEDEMEDIDAQTDLIQUIDA = UM.IDUNIDADEDEMEDIDA)
                              INNER JOIN FILIAL ON (CARGA.IDFILIAL = FILIAL.IDFILIAL)
                              INNER JOIN LOCAL ON (LOCAL.IDLOCAL = FILIAL.IDLOCAL)
                              INNER JOIN LOCAL LOC_PARCEIRO ON (LOC_PARCEIRO.IDLOCAL = CARGA.IDLOCAL)
                            WHERE CARGA.IDCULTURA = ?
                              AND COALESCE(LOCAL.ATIVO, 1) = 1 AND LOCAL.ELIMINADO = 0
                              AND COALESCE(LOC_PARCEIRO.ATIVO, 1) = 1 AND LOC_PARCEIRO.ELIMINADO = 0
                              AND LOC_PARCEIRO.IDPARCEIRO = ?
                              AND COALESCE(CARGA.CANCELADO, 0) = 0";

            // The argument order follows the placeholders: the crop, then the partner, then any
            // dates added below.
            List<object> arguments = new List<object>() { IDCultura, IDParceiro };
            // With both dates, the range is inclusive. DATE() drops the time, so a receipt late on
            // the DataFim day is still included. DataInicio alone sets only a lower bound. DataFim
            // alone adds no date filter.
            if (DataInicio != null && DataFim != null)
            {
                sql += " AND DATE(DATARECEBIMENTO) >= DATE(?) AND DATE(DATARECEBIMENTO) <= DATE(?) ";
                arguments.Add(DataInicio.Value);
                arguments.Add(DataFim.Value);
            }
            else if (DataInicio != null)
            {
                sql += " AND DATE(DATARECEBIMENTO) >= DATE(?) ";
                arguments.Add(DataInicio.Value);
            }

            if (IDLocal != null)
            {
                // The local id is written into the SQL text and is not added to arguments, so the
                // placeholder count is unchanged.
                sql += " AND CARGA.IDLOCAL = " + IDLocal.Value.ToString();
            }

            // Rows are sorted by receipt date ascending, then by time descending within the same
            // DATARECEBIMENTO.
            sql += " ORDER BY DATARECEBIMENTO, HORARECEBIMENTO DESC";

            List<Carga> obj = Select<Carga>(sql, arguments.ToArray());
            // A null result is turned into an empty list, so callers always receive a list.
            if (obj == null)
            {
                return new List<Carga>();
            }

            return obj;
        }

        /// <summary>
        /// Returns each load of the given crop year whose CANCELADO is 0, with IDPARCEIRO taken
        /// from the load's local. Unlike the query above, a null CANCELADO does not match here. The
        /// crop-year id is written into the SQL text.
        /// </summary>
        public List<Carga> findCargasEParceiro(long IDSafra)
        {
            string sql = "";
            sql = @"SELECT IDCARGA, DATARECEBIMENTO, C.IDLOCAL, C.IDFILIAL, IDCULTURA, IDSAFRA, CANCELADO, L.IDPARCEIRO
                      FROM CARGA C 
                     INNER JOIN LOCAL L ON L.IDLOCAL = C.IDLOCAL
                     WHERE C.CANCELADO = 0 AND IDSAFRA = " + IDSafra.ToString();

            return base.Select<Carga>(sql);
        }
    }
}
