/*
 * Saves, deletes and queries machine records and their links to partners. Salvar decides between
 * insert and update by first calling Existe, and Excluir clears seven child tables before deleting
 * the machine row. The partner queries keep only PARCEIROMAQUINA links whose validity covers
 * today. GetMaquinas and GetMaquinasDoParceiro also append a visibility filter from
 * ConfiguracaoRepository unless it returns "DESATIVADO". GetMaquinasVenda narrows machines for
 * sale by their product class at a level read from configuration, and GetPotencialMaquina
 * estimates machine quantity and value per crop from a partner's areas.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.contracts.maquina;
using com.pelnedex.crm.domain.classeproduto;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.maquina;
using com.pelnedex.crm.domain.planodeinsumo;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.usuario;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.maquina
{
    public class MaquinaRepository : Repository<Maquina>, IMaquinaRepository
    {
        private static MaquinaRepository _Instance;
        /// <summary>
        /// Creates the repository on first access and returns that same instance on every later
        /// access.
        /// </summary>
        public static MaquinaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new MaquinaRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Returns true only when exactly one row was inserted or updated.
        /// </summary>
        public bool Salvar(domain.maquina.Maquina maquina)
        {
            utils.enuns.DCTipoOperacao acao = utils.enuns.DCTipoOperacao.Update;
            // Existence is checked by id before writing, so a machine that already has an id in
            // the table is updated rather than inserted again.
            if (!Existe(maquina.idMaquina))
            {
                acao = utils.enuns.DCTipoOperacao.Create;
            }

            List<object> parms = new List<object>();
            switch (acao)
            {
                case utils.enuns.DCTipoOperacao.Create:
                    {
                        // The 18 values must follow the column list of the INSERT below one for
                        // one; adding a column means adding both a value here and a ? there.
                        parms.Add(maquina.idMaquina);
                        parms.Add(maquina.prestaServicoTerceiro ? 1 : 0);
                        parms.Add(maquina.idProduto);
                        parms.Add(maquina.ano);
                        parms.Add(maquina.potencia);
                        parms.Add(maquina.chassi);
                        parms.Add(maquina.horimetro);
                        parms.Add(maquina.valor);
                        parms.Add(CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual);
                        // The current user is written as both the registering and the altering
                        // user on a new machine.
                        parms.Add(MobileContext.Instance.getIdUsuario());
                        parms.Add(MobileContext.Instance.getIdUsuario());
                        parms.Add(maquina.observacao);
                        parms.Add(maquina.AdquiridoDeTerceiro);
                        parms.Add(maquina.IdEmpresaConcorrente);
                        parms.Add(maquina.DisponivelParaVenda);
                        parms.Add(maquina.MaquinaSuportaMonitor);
                        parms.Add(maquina.DescricaoOferta);
                        // DATACADASTRO comes from Contexto.DataHoraAtual, while DATAALTERACAO
                        // takes the device clock.
                        parms.Add(DateTime.Now);//DATAALTERACAO

                        return Insert(@"INSERT 
                                      INTO MAQUINA (IDMAQUINA, 
                                                    PRESTASERVICOTERCEIRO,
                                                    IDPRODUTO, 
                                                    ANO, 
                                                    POTENCIA, 
                                                    CHASSI, 
                                                    HORIMETRO, 
                                                    VALOR, 
                                                    DATACADASTRO,
                                                    IDUSUARIOCADASTRO, 
                                                    IDUSUARIOALTERACAO, 
                                                    OBSERVACAO,
                                                    ADQUIRIDODETERCEIRO,
                                                    IDEMPRESACONCORRENTE,
                                                    DISPONIVELPARAVENDA,
                                                    MAQUINASUPORTAMONITOR,
                                                    DESCRICAOOFERTA,
                                                    DATAALTERACAO)
                              	    VALUES (?, ?, ?, ?, ?, ?, ?, ? , ?, ?, ?, ?, ?, ?, ?,?,?,?)", parms.ToArray()) == 1;
                    }

                case utils.enuns.DCTipoOperacao.Update:
                    {
                        // Sixteen SET values in statement order, then the id for WHERE as the
                        // seventeenth. The PRESTASERVICOTERCEIRO value is near the end here,
                        // unlike in the insert, so the order cannot be copied between the two
                        // branches.
                        parms.Add(maquina.idProduto);
                        parms.Add(maquina.ano);
                        parms.Add(maquina.potencia);
                        parms.Add(maquina.chassi);
                        parms.Add(maquina.horimetro);
                        parms.Add(maquina.valor);
                        // On update, Contexto.DataHoraAtual fills DATAATUALIZACAO, and
                        // DATACADASTRO and IDUSUARIOCADASTRO are left unchanged.
                        parms.Add(CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual);
                        parms.Add(MobileContext.Instance.getIdUsuario());
                        parms.Add(maquina.observacao);
                        parms.Add(maquina.AdquiridoDeTerceiro);
                        parms.Add(maquina.IdEmpresaConcorrente);
                        parms.Add(maquina.DisponivelParaVenda);
                        parms.Add(maquina.MaquinaSuportaMonitor);
                        parms.Add(maquina.DescricaoOferta);
                        parms.Add(maquina.prestaServicoTerceiro ? 1 : 0);
                        parms.Add(DateTime.Now);//DATAALTERACAO
                        // The id goes last because it fills the WHERE marker after all the SET
                        // markers.
                        parms.Add(maquina.idMaquina);

                        return Execute(@"UPDATE MAQUINA 
                                        SET IDPRODUTO = ?, 
                                            ANO = ?, 
                                            POTENCIA = ?,
											CHASSI = ?,
                                            HORIMETRO = ?,
											VALOR = ?,
											DATAATUALIZACAO = ?,
                                            IDUSUARIOALTERACAO = ?,
                                            OBSERVACAO = ?,
                                            ADQUIRIDODETERCEIRO = ?,
                                            IDEMPRESACONCORRENTE = ?,
                                            DISPONIVELPARAVENDA = ?,
                                            MAQUINASUPORTAMONITOR = ?,
                                            DESCRICAOOFERTA = ?,
                                            PRESTASERVICOTERCEIRO = ?,
                                            DATAALTERACAO = ?
                                      WHERE IDMAQUINA = ?", parms.ToArray()) == 1;
                    }

                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Returns false as soon as any child removal fails, and in that case the machine row
        /// itself is not deleted. It returns true only when the final DELETE removes exactly one
        /// machine.
        /// </summary>
        public bool Excluir(long ID, long IDParceiroMaquina)
        {
            // The child tables referencing IDMAQUINA are cleared before the machine row, so no
            // child row is left pointing at a deleted machine.
            if (!RemoverFilhos("MAQUINAHORIMETRO", "IDMAQUINA", ID))
            {
                return false;
            }

            if (!RemoverFilhos("PARCEIROMAQUINA", "IDMAQUINA", ID))
            {
                return false;
            }

            if (!RemoverFilhos("MAQUINAIMAGEM", "IDMAQUINA", ID))
            {
                return false;
            }

            if (!RemoverFilhos("MAQUINAAPLICACAOEQUIPAMENTO", "IDMAQUINA", ID))
            {
                return false;
            }

            if (!RemoverFilhos("MAQUINASUPORTAMONITOR", "IDMAQUINA", ID))
            {
                return false;
            }

            if (!RemoverFilhos("PVPEDIDOMAQUINARIOUSADO", "IDMAQUINA", ID))
            {
                return false;
            }

            if (!RemoverFilhos("OPORTUNIDADE_MAQUINA", "IDMAQUINA", ID))
            {
                return false;
            }

            return Execute(@"DELETE FROM MAQUINA WHERE IDMAQUINA = ?", ID) == 1;
        }

        public bool Existe(long ID)
        {
            // Only the row count matters; the selected constant 1 maps onto an otherwise empty
            // Maquina.
            List<domain.maquina.Maquina> list = Select<domain.maquina.Maquina>(@"SELECT 1 FROM MAQUINA WHERE IDMAQUINA = ?", ID);
            return list != null && list.Count > 0;
        }

        /// <summary>
        /// Lists the machines with a current link to the partner, one row per link. This includes
        /// location, application, competitor and product descriptions.
        /// </summary>
        public List<domain.maquina.Maquina> GetMaquinas(long IDParceiro)
        {
            // Builds a visibility condition on the machine's registering user, partner and
            // location columns for the partner data-visibility setting.
            string filtro = ConfiguracaoRepository.Instance.GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_PARCEIRO", "M.IDUSUARIOCADASTRO", "M.IDPARCEIRO", "M.IDLOCAL");
            // A null PM.DATAINICIOVIGENCIA fails the "<=" test and drops the link, while a null
            // end date is read as today and keeps the link open. The INNER JOIN on LOCAL also
            // drops links without a location, and GRUPO is always returned empty.
            string sql = @"SELECT M.IDMAQUINA AS IDMAQUINA, 
                                  M.PRESTASERVICOTERCEIRO AS PRESTASERVICOTERCEIRO, 
                                  M.IDPRODUTO AS IDPRODUTO, 
                                  M.ANO AS ANO,  
                                  M.POTENCIA AS POTENCIA, 
                                  M.HORIMETRO AS HORIMETRO, 
                                  M.CHASSI AS CHASSI, 
                                  M.VALOR AS VALOR,
                                  M.ICONE ICONE,
                                  '' AS GRUPO,
                                  P.DESCRICAO AS PRODUTO,
                                  M.OBSERVACAO AS OBSERVACAO,
                                  M.DATACADASTRO AS DATACADASTRO,  
                                  M.IDUSUARIOCADASTRO AS IDUSUARIOCADASTRO, 
                                  M.DATAATUALIZACAO AS DATAATUALIZACAO, 
                                  --M.DATAALTERACAO AS DATAALTERACAO,
                                  M.IDUSUARIOALTERACAO AS IDUSUARIOALTERACAO, 
                                  
                                  PM.IDPARCEIROMAQUINA AS IDPARCEIROMAQUINA, 
                                  PM.IDPARCEIRO AS IDPARCEIRO, 
                                  L.IDLOCAL AS IDLOCAL,
                                  L.DESCRICAO AS LOCAL_DESCRICAO,
                                  PM.DATACADASTRO AS DATACADASTRO_PARCEIROMAQUINA, 
                                  PM.IDUSUARIOCADASTRO AS IDUSUARIOCADASTRO_PARCEIROMAQUINA, 
                                  PM.DATAATUALIZACAO AS DATAATUALIZACAO_PARCEIROMAQUINA, 
                                  PM.IDUSUARIOATUALIZACAO AS IDUSUARIOATUALIZACAO_PARCEIROMAQUINA,  
                                  PM.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA, 
                                  PM.DATAFIMVIGENCIA AS DATAFIMVIGENCIA,
                                  PM.MOTIVOBAIXA AS MOTIVOBAIXA,

                                  M.ADQUIRIDODETERCEIRO,
                                  M.IDAPLICACAOEQUIPAMENTO,
                                  AE.DESCRICAO AS APLICACAOEQUIPAMENTO,
                                  M.IDEMPRESACONCORRENTE,
                                  EC.DESCRICAO AS EMPRESACONCORRENTE,
                                  M.DISPONIVELPARAVENDA AS DISPONIVELPARAVENDA,
                                  M.MAQUINASUPORTAMONITOR AS MAQUINASUPORTAMONITOR,
                                  M.DESCRICAOOFERTA AS DESCRICAOOFERTA
                             FROM MAQUINA M
                            INNER JOIN PRODUTO P ON P.IDPRODUTO = M.IDPRODUTO
                            INNER JOIN PARCEIROMAQUINA PM ON PM.IDMAQUINA = M.IDMAQUINA
                            INNER JOIN LOCAL L ON L.IDLOCAL = PM.IDLOCAL
                             LEFT JOIN APLICACAOEQUIPAMENTO AE ON AE.IDAPLICACAOEQUIPAMENTO = M.IDAPLICACAOEQUIPAMENTO
                             LEFT JOIN EMPRESACONCORRENTE EC ON EC.IDEMPRESACONCORRENTE = M.IDEMPRESACONCORRENTE
                            WHERE PM.IDPARCEIRO = ?
                              AND DATE(PM.DATAINICIOVIGENCIA) <= CURRENT_DATE 
                              AND COALESCE(DATE(PM.DATAFIMVIGENCIA), CURRENT_DATE) >= CURRENT_DATE";
            // Any value other than "DESATIVADO" is appended verbatim as an extra AND condition.
            if (filtro != "DESATIVADO")
            {
                sql += " AND " + filtro;
            }

            return Select<domain.maquina.Maquina>(sql, IDParceiro);
        }

        /// <summary>
        /// Filters on the machine's own IDPARCEIRO column. The PARCEIROMAQUINA join only requires
        /// that the machine has at least one link valid today, and each such link yields a row.
        /// </summary>
        public List<domain.maquina.Maquina> GetMaquinasOportunidade(long IDParceiro)
        {
            return Select<domain.maquina.Maquina>(@"SELECT M.IDMAQUINA AS IDMAQUINA, 
                                                             M.IDPRODUTO AS IDPRODUTO, 
                                                             M.IDPARCEIRO AS IDPARCEIRO,  
                                                             M.ANO AS ANO, 
                                                             P.DESCRICAO AS PRODUTO,
                                                             M.VALOR AS VALOR
                                                        FROM MAQUINA M
							                           INNER JOIN PRODUTO P ON P.IDPRODUTO = M.IDPRODUTO
                                                       INNER JOIN PARCEIROMAQUINA PM ON PM.IDMAQUINA = M.IDMAQUINA
                                                       WHERE M.IDPARCEIRO = ? 
                                                         AND DATE(PM.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                                         AND COALESCE(PM.DATAFIMVIGENCIA, CURRENT_DATE) >= CURRENT_DATE", IDParceiro);
        }

        /// <summary>
        /// Returns null when no machine has this id, or when its product row is missing, because
        /// PRODUTO is inner-joined.
        /// </summary>
        public domain.maquina.Maquina GetPorID(long ID)
        {
            // The location here comes from M.IDLOCAL through a LEFT JOIN, not from the partner
            // link, so a machine without a location is still returned with a null location.
            return Select<domain.maquina.Maquina>(@"SELECT M.IDMAQUINA AS IDMAQUINA, 
                                            M.IDPRODUTO AS IDPRODUTO, 
                                            M.PRESTASERVICOTERCEIRO AS PRESTASERVICOTERCEIRO, 
                                            M.IDPARCEIRO AS IDPARCEIRO,  
                                            M.ANO AS ANO, 
                                            M.POTENCIA AS POTENCIA, 
                                            M.CHASSI AS CHASSI, 
                                            M.HORIMETRO AS HORIMETRO,
                                            P.DESCRICAO AS PRODUTO,
                                            M.VALOR AS VALOR,
                                            L.IDLOCAL AS IDLOCAL,
                                            L.DESCRICAO AS LOCAL_DESCRICAO,
                                            M.OBSERVACAO AS OBSERVACAO,
                                            M.ADQUIRIDODETERCEIRO,
                                            M.IDAPLICACAOEQUIPAMENTO,
                                            AE.DESCRICAO AS APLICACAOEQUIPAMENTO,
                                            M.IDEMPRESACONCORRENTE,
                                            EC.DESCRICAO AS EMPRESACONCORRENTE,
                                            M.DISPONIVELPARAVENDA AS DISPONIVELPARAVENDA,
                                            M.MAQUINASUPORTAMONITOR AS MAQUINASUPORTAMONITOR,
                                            M.DESCRICAOOFERTA AS DESCRICAOOFERTA
                                       FROM MAQUINA M
							              INNER JOIN PRODUTO P ON P.IDPRODUTO = M.IDPRODUTO
                                       LEFT JOIN LOCAL L ON L.IDLOCAL = M.IDLOCAL
                                       LEFT JOIN APLICACAOEQUIPAMENTO AE ON AE.IDAPLICACAOEQUIPAMENTO = M.IDAPLICACAOEQUIPAMENTO
                                       LEFT JOIN EMPRESACONCORRENTE EC ON EC.IDEMPRESACONCORRENTE = M.IDEMPRESACONCORRENTE
							              WHERE M.IDMAQUINA = ?", ID).FirstOrDefault();
        }

        /// <summary>
        /// Estimates, per crop, how many machines a partner's area supports and what they are
        /// worth.
        /// </summary>
        public List<domain.maquinapotencial.MaquinaPotencial> GetPotencialMaquina(long idParceiro)
        {
            // Two area sources are combined with UNION ALL, so equal rows both count. The first
            // source is input-plan areas from the partner's visits in harvests starting in the
            // current calendar year; the second is the partner's registered areas. Crops whose
            // machine index or average machine value is not above 0 are dropped. Example: areas
            // 100 and 50 with index 0.02 and average value 300000 give AREA 150,
            // QUANTIDADE_POTENCIAL 3 and VALOR_POTENCIAL 900000. The partner id is passed twice,
            // once for each source.
            return Select<domain.maquinapotencial.MaquinaPotencial>(@"SELECT IDCULTURA AS IDCULTURA, 
                                                                               DESCRICAO AS CULTURA,
                                                                               INDICETECNOLOGICOMAQUINA AS INDICETECNOLOGICOMAQUINA, 
                                                                               VALORMEDIOMAQUINA AS VALORMEDIOMAQUINA, 
                                                                               SUM(AREA) AS AREA,                       
                                                                               (SUM(AREA) * INDICETECNOLOGICOMAQUINA) AS QUANTIDADE_POTENCIAL,
                                                                               (SUM(AREA) * INDICETECNOLOGICOMAQUINA) * VALORMEDIOMAQUINA AS VALOR_POTENCIAL
                                                                          FROM (SELECT C.IDCULTURA, 
                                                                                       C.DESCRICAO, 
                                                                                       PI.AREA, 
                                                                                       C.INDICETECNOLOGICOMAQUINA, 
                                                                                       C.VALORMEDIOMAQUINA 
                                                                                  FROM PLANODEINSUMO PI
                                                                                 INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = PI.IDATENDIMENTO
                                                                                 INNER JOIN SAFRA S ON PI.IDSAFRA = S.IDSAFRA
                                                                                 INNER JOIN CULTURA C ON S.IDCULTURA = C.IDCULTURA
                                                                                 WHERE A.IDPARCEIRO = ?                                        
                                                                                   AND STRFTIME('%Y', S.DATAINICIO) = STRFTIME('%Y', CURRENT_DATE)
                                                                                UNION ALL
                                                                                SELECT A.IDCULTURA, 
                                                                                       C.DESCRICAO, 
                                                                                       A.AREA, 
                                                                                       C.INDICETECNOLOGICOMAQUINA, 
                                                                                       C.VALORMEDIOMAQUINA
                                                                                  FROM AREA A
                                                                                 INNER JOIN CULTURA C ON C.IDCULTURA = A.IDCULTURA
                                                                                 WHERE A.IDPARCEIRO = ?) AS DADOS 
                                                                         WHERE INDICETECNOLOGICOMAQUINA > 0 
                                                                           AND VALORMEDIOMAQUINA > 0
                                                                         GROUP BY 1, 2, 3, 4", new object[] { idParceiro, idParceiro });
        }

        /// <summary>
        /// Returns the raw PARCEIROMAQUINA links valid today for the partner, with the same date
        /// rules as GetMaquinas.
        /// </summary>
        public List<ParceiroMaquina> GetMaquinasDoParceiro(long IDParceiro)
        {
            // The same visibility setting and column names as in GetMaquinas are used.
            string filtro = ConfiguracaoRepository.Instance.GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_PARCEIRO", "M.IDUSUARIOCADASTRO", "M.IDPARCEIRO", "M.IDLOCAL");
            string sql = @"SELECT PM.IDPARCEIROMAQUINA, 
                                  PM.IDMAQUINA,
                                  PM.IDPARCEIRO, 
                                  PM.IDLOCAL,
                                  PM.DATACADASTRO, 
                                  PM.IDUSUARIOCADASTRO,
                                  PM.DATAATUALIZACAO,
                                  PM.IDUSUARIOATUALIZACAO,
                                  PM.DATAINICIOVIGENCIA, 
                                  PM.DATAFIMVIGENCIA,
                                  PM.MOTIVOBAIXA
                             FROM PARCEIROMAQUINA PM
                            WHERE PM.IDPARCEIRO = ?
                              AND DATE(PM.DATAINICIOVIGENCIA) <= CURRENT_DATE 
                              AND COALESCE(DATE(PM.DATAFIMVIGENCIA), CURRENT_DATE) >= CURRENT_DATE";
            // As in GetMaquinas, only the value "DESATIVADO" leaves the query unfiltered.
            if (filtro != "DESATIVADO")
            {
                sql += " AND " + filtro;
            }

            return Select<ParceiroMaquina>(sql, IDParceiro);
        }

        /// <summary>
        /// Lists machines flagged for sale with a current partner link, optionally limited to one
        /// partner and to a comma-separated list of product ids.
        /// </summary>
        public List<domain.maquina.Maquina> GetMaquinasVenda(long? idParceiro, string idsGrupoDeProduto, string idsProduto)
        {
            List<string> produtos = new List<string>();
            // Pieces that do not parse as a long are dropped, so "5, x,7" becomes the list 5 and
            // 7.
            if (string.IsNullOrEmpty(idsProduto) == false)
            {
                foreach (string id in idsProduto.Split(','))
                {
                    long idProduto;
                    if (long.TryParse(id.Trim(), out idProduto))
                    {
                        // Invariant formatting keeps the ids as plain digits when they are joined
                        // into the IN list.
                        produtos.Add(idProduto.ToString(CultureInfo.InvariantCulture));
                    }
                }
            }

            // HORIMETROMAQUINA is the most recent reading in MAQUINAHORIMETRO by DATAHORACADASTRO,
            // or null when there is none. A null idParceiro adds no partner condition. An empty
            // idsProduto adds no product condition.
            var maquinas = Select<domain.maquina.Maquina>
                            (@" SELECT M.IDMAQUINA, 
                                       M.IDPRODUTO, 
                                       M.ANO, 
                                       M.HORIMETRO, 
                                       M.VALOR,
                                       P.DESCRICAO AS PRODUTO,
                                       PM.IDPARCEIROMAQUINA, 
                                       PM.IDPARCEIRO,  
                                       M.DISPONIVELPARAVENDA,
                                       M.MAQUINASUPORTAMONITOR,
                                       M.DESCRICAOOFERTA,
                                       PC.NOME AS NOMEPARCEIRO,
                                       (SELECT HORIMETRO FROM MAQUINAHORIMETRO WHERE IDMAQUINA = M.IDMAQUINA ORDER BY DATAHORACADASTRO DESC LIMIT 1) AS HORIMETROMAQUINA
                                  FROM MAQUINA M
                                 INNER JOIN PRODUTO P ON P.IDPRODUTO = M.IDPRODUTO
                                 INNER JOIN PRODUTOCLASSE PRODC ON PRODC.IDPRODUTO = P.IDPRODUTO
                                 INNER JOIN PARCEIROMAQUINA PM ON PM.IDMAQUINA = M.IDMAQUINA
                                 INNER JOIN PARCEIRO PC ON PC.IDPARCEIRO = PM.IDPARCEIRO
                                 INNER JOIN LOCAL L ON L.IDLOCAL = PM.IDLOCAL
                                  LEFT JOIN EMPRESACONCORRENTE EC ON EC.IDEMPRESACONCORRENTE = M.IDEMPRESACONCORRENTE
                                  LEFT JOIN APLICACAOEQUIPAMENTO AE ON AE.IDAPLICACAOEQUIPAMENTO = M.IDAPLICACAOEQUIPAMENTO
                                 WHERE 
                                   M.DISPONIVELPARAVENDA = 1 AND
                                   PM.DATAINICIOVIGENCIA <= CURRENT_DATE 
                                   AND COALESCE(PM.DATAFIMVIGENCIA, CURRENT_DATE) >= CURRENT_DATE
                                  " + ((idParceiro.HasValue) ? string.Format(@" AND PC.IDPARCEIRO = {0} ", idParceiro) : string.Empty) + @"
                                  " + ((string.IsNullOrEmpty(idsProduto) == false) ? @" AND P.IDPRODUTO IN (" + string.Join(",", produtos) + ")" : string.Empty));

            List<domain.maquina.Maquina> newmaquinasselecionadas = new List<domain.maquina.Maquina>();
            // Reads the class level used for machine grouping. If the value does not parse as an
            // int, nivelMaquina stays 0.
            var aux_niveldeclasse_maquina = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NIVEL_MAQUINA_GRUPO);
            int nivelMaquina = 0;
            int.TryParse(aux_niveldeclasse_maquina.valor, out nivelMaquina);
            foreach (var item in maquinas)
            {
                // Looks up the class of the machine's product at the configured level, with one
                // call per machine.
                var classe   = com.pelnedex.crm.arquitetura.repository.classeproduto.ClasseProdutoRepository.Instance.GetClassePorNivel_Produto((long)item.idProduto, nivelMaquina);


                // A machine is kept in the filtered list only when its product has a class at that
                // level, and it takes that class's icon and description.
                if (classe != null)
                {
                    item.icone = classe.icone;
                    item.DescricaoGrupo = classe.descricao;
                    newmaquinasselecionadas.Add(item);
                }
            }

            // Only whether idsGrupoDeProduto is empty is checked: a non-empty value returns just
            // the machines that have a class.
            if (!string.IsNullOrEmpty(idsGrupoDeProduto))
            {
                return newmaquinasselecionadas;
            }
            else
            {
                // The full list holds the same objects, so machines that had a class still carry
                // the icon and group description set in the loop.
                return maquinas;
            }
        }
    }
}
