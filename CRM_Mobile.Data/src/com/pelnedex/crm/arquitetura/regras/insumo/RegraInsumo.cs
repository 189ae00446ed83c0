/*
 * Stores the planned input items of an input plan and works out their dose, recommended quantity,
 * unit count and totals. Each data method takes an emMemoria flag. When it is false, the method
 * goes through the shared PlanoDeInsumoRepository. When it is true, the method edits the lists on
 * RegraAtendimento.atendimento.listPlanoDeInsumo: new items get an id and the novo flag, edited
 * items get alterado, and deleted items only get excluido. The data methods catch exceptions and
 * return a tuple carrying the exception message. The calculation methods read typed screen text,
 * write their results into the passed InsumoPlanejado or Produto, and return the item.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.domain.insumoplanejado;
using com.pelnedex.crm.domain.planodeinsumo;
using com.pelnedex.crm.arquitetura.repository.planodeinsumo;
using System.Linq;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.arquitetura.regras.geral;
using System.Xml.Linq;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.safra;

namespace com.pelnedex.crm.arquitetura.regras.insumo
{
    public class RegraInsumo
    {
        /// <summary>
        /// A singleton repository shared by every persisted path (emMemoria false); none of the
        /// in-memory paths use it.
        /// </summary>
        private static PlanoDeInsumoRepository planoDeInsumoRep = PlanoDeInsumoRepository.Instance;

        /// <summary>
        /// Returns (true, null) on success or (false, exception message) on failure. When novo is
        /// given, it overrides the id test for insert versus update on the persisted path, so an
        /// item that already has an id can still be inserted.
        /// </summary>
        public static Tuple<bool, string> SalvarOuAtualizar(InsumoPlanejado insumoPlanejado, bool emMemoria = false, bool? novo = null)
        {
            try
            {
                if (!emMemoria)
                {
                    if (novo ?? insumoPlanejado.idInsumoPlanejado == 0)
                        planoDeInsumoRep.insertInsumoPlanejado(insumoPlanejado);
                    else
                        planoDeInsumoRep.updateInsumoPlanejado(insumoPlanejado);
                }
                else
                {
                    // The plan is matched by the item's idPlanoInsumo. If no plan matches, insumo
                    // is null, the dereference below throws, and the catch turns that into a false
                    // result.
                    var insumo = RegraAtendimento.atendimento.listPlanoDeInsumo.Where(s => s.idPlanoDeInsumo == insumoPlanejado.idPlanoInsumo).FirstOrDefault();
                    if (insumoPlanejado.idInsumoPlanejado == 0)
                    {
                        // The new id comes from DralaTra's sequence for INSUMOPLANEJADO, and novo
                        // marks the item as created in memory; the novo argument is not read on
                        // this path.
                        insumoPlanejado.idInsumoPlanejado = DralaTra.getInstance().getNextID("INSUMOPLANEJADO");
                        insumoPlanejado.novo = true;
                        if (insumo.listInsumoPlanejado == null)
                            insumo.listInsumoPlanejado = new List<InsumoPlanejado>() { insumoPlanejado };
                        else
                            insumo.listInsumoPlanejado.Add(insumoPlanejado);
                    }
                    else
                    {
                        // Replaces the item by id: the entry with the same id is removed (nothing
                        // is removed if none matches), the passed object is appended, and the list
                        // is re-sorted by id into a new list that is assigned back to the plan.
                        insumoPlanejado.alterado = true;
                        insumo.listInsumoPlanejado.Remove(insumo.listInsumoPlanejado.Where(s => s.idInsumoPlanejado == insumoPlanejado.idInsumoPlanejado).FirstOrDefault());
                        insumo.listInsumoPlanejado.Add(insumoPlanejado);
                        insumo.listInsumoPlanejado = insumo.listInsumoPlanejado.OrderBy(s => s.idInsumoPlanejado).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, ex.Message);
            }

            return new Tuple<bool, string>(true, null);
        }

        /// <summary>
        /// Returns (item, found, message). The message is "Registro não encontrado" when nothing
        /// matches, null when the item is found, or the exception message with found set to false.
        /// The persisted lookup uses the item id alone and ignores idPlanoDeInsumo.
        /// </summary>
        public static Tuple<InsumoPlanejado, bool, string> FindInsumoPlanejado(long idPlanoDeInsumo, long idInsumoPlanejado, bool emMemoria = false)
        {
            string retorno = "Registro não encontrado";
            InsumoPlanejado insumoPlanejado = null;

            try
            {
                if (!emMemoria)
                {
                    insumoPlanejado = planoDeInsumoRep.findInsumoPlanejado(idInsumoPlanejado);
                }
                else
                {
                    // Only the first plan with this id is searched, and a plan with a null list
                    // gives not found. Items flagged excluido are still returned.
                    var listInsumo = RegraAtendimento.atendimento.listPlanoDeInsumo.Where(w => w.idPlanoDeInsumo == idPlanoDeInsumo)
                        .Select(s => s.listInsumoPlanejado).FirstOrDefault();

                    if (listInsumo != null)
                        insumoPlanejado = listInsumo.Where(s => s.idInsumoPlanejado == idInsumoPlanejado).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método FindInsumoPlanejado");
                return new Tuple<InsumoPlanejado, bool, string>(insumoPlanejado, false, ex.Message);
            }

            return new Tuple<InsumoPlanejado, bool, string>(insumoPlanejado, insumoPlanejado != null, insumoPlanejado != null ? null : retorno);
        }

        /// <summary>
        /// Returns (true, null) when the item is deleted or flagged. Otherwise it returns (false,
        /// "Registro não encontrado"), or false with the exception message.
        /// </summary>
        public static Tuple<bool, string> Excluir(long idPlanoDeInsumo, long idInsumoPlanejado, bool emMemoria = false)
        {
            string retorno = "Registro não encontrado";
            bool resultado = false;

            try
            {
                if (!emMemoria)
                {
                    resultado = planoDeInsumoRep.deleteInsumoPlanejado(idInsumoPlanejado);
                }
                else
                {
                    // Nothing is removed in memory. The first item with the id gets excluido set
                    // to true and stays in the list, so in-memory readers have to test that flag,
                    // as FindInsumoPlanejadoExiste does.
                    var listInsumo = RegraAtendimento.atendimento.listPlanoDeInsumo.Where(w => w.idPlanoDeInsumo == idPlanoDeInsumo).Select(s => s.listInsumoPlanejado).FirstOrDefault();

                    if (listInsumo != null)
                    {
                        foreach (InsumoPlanejado insumo in listInsumo)
                        {
                            if (insumo.idInsumoPlanejado == idInsumoPlanejado)
                            {
                                resultado = insumo != null;

                                if (!resultado)
                                    break;
                                else
                                {
                                    insumo.excluido = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir");
                return new Tuple<bool, string>(false, ex.Message);
            }

            return new Tuple<bool, string>(resultado, resultado ? null : retorno);
        }

        /// <summary>
        /// The tuple flag means a matching item exists, not that the call succeeded; a non-null
        /// message signals an exception. The persisted check matches plan and product only and
        /// ignores dataEntrega.
        /// </summary>
        public static Tuple<bool, string> FindInsumoPlanejadoExiste(long idPlanoInsumo, DateTime? dataEntrega, long idProduto, bool emMemoria = false)
        {
            bool resultado = false;

            try
            {
                if (!emMemoria)
                {
                    resultado = planoDeInsumoRep.findInsumoPlanejadoExiste(idPlanoInsumo, idProduto);
                }
                else
                {
                    var listInsumo = RegraAtendimento.atendimento.listPlanoDeInsumo.Where(s => s.idPlanoDeInsumo == idPlanoInsumo)
                        .Select(s => s.listInsumoPlanejado).FirstOrDefault();

                    // An item counts only if it has a delivery date equal to dataEntrega, the same
                    // product, and is not excluido. A null dataEntrega therefore never matches,
                    // because a dated item cannot equal null.
                    if (listInsumo != null)
                        resultado = listInsumo.Where(s => s.idPlanoInsumo == idPlanoInsumo &&
                            s.dataEntrega.HasValue && (s.dataEntrega.Value.Equals(dataEntrega) && s.idProduto == idProduto) && !s.excluido).Count() > 0;
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método FindInsumoPlanejadoExiste");
                return new Tuple<bool, string>(resultado, ex.Message);
            }

            return new Tuple<bool, string>(resultado, null);
        }

        /// <summary>
        /// Recomputes only when the typed unit count differs from the stored one. The dose is units
        /// divided by area times the presentation quantity, rounded to three places; for example,
        /// 10 units, area 4 and presentation 20 give 50.000.
        /// </summary>
        public static InsumoPlanejado CalculaDose(InsumoPlanejado insumoPlanejado, Produto produto, string numeroUnidades, string areaInsumoPlanejado)
        {
            // Both values are formatted with three decimals, so values that print the same count
            // as unchanged and leave area and dose untouched.
            string s1 = string.Format("{0:0,0.000}", numeroUnidades.ToDecimal());
            string s2 = string.Format("{0:0,0.000}", insumoPlanejado.numeroUnidades);
            if (!s1.Equals(s2))
            {
                insumoPlanejado.numeroUnidades = numeroUnidades.ToDecimal();
                insumoPlanejado.area = areaInsumoPlanejado.IsNullOrEmpty() ? 0 : areaInsumoPlanejado.ToDecimal().Value;

                // With an area of 0 the dose keeps its previous value, which avoids dividing by
                // zero.
                if (insumoPlanejado.area != 0)
                {
                    // A missing or non-positive presentation quantity counts as 1.
                    decimal dtqtdapre = produto.quantidadeApresentacao != null && produto.quantidadeApresentacao > 0 ? (decimal)produto.quantidadeApresentacao : 1;
                    insumoPlanejado.dose = ((insumoPlanejado.numeroUnidades ?? 0) / insumoPlanejado.area * dtqtdapre).ToNumero(3).ToDecimal().Value;
                }
            }
            return insumoPlanejado;
        }

        public static InsumoPlanejado CalculaValor(InsumoPlanejado insumoPlanejado, Produto produto)
        {
            // With no product, the value becomes null.
            insumoPlanejado.valor = produto?.valor;
            return insumoPlanejado;
        }

        /// <summary>
        /// Rebuilds area, dose, recommended quantity, total quantity and unit count from the screen
        /// fields. modoCalc chooses the driving input: 2 uses area and total quantity, 0 uses dose
        /// and area, 1 converts the typed recommended quantity, and other values take it as typed.
        /// </summary>
        public static InsumoPlanejado RecalculaNumeroUnidades(InsumoPlanejado insumoPlanejado, Produto produto, string doseCampo, string qtdeRecomendada, string areaCampo, string estoquenapropriedade,
            string estoqueretirar, int modoCalc, string quantidade)
        {
            // qtdapr converts dose times area into a recommended quantity and defaults to 1. A
            // pack fraction of 0 turns off rounding up to a multiple.
            decimal qtdapr = produto.quantidadeApresentacao != null && produto.quantidadeApresentacao > 0 ? (decimal)produto.quantidadeApresentacao : 1;
            decimal frac = produto.quantidadeFracao ?? 0;

            // The dose lock defaults to on, so if reading the configuration throws, the typed dose
            // is still restored at the end.
            var bloquearAtualizacaoDoCalculoDoCampoDoseInsumos = true;
            try
            {
                bloquearAtualizacaoDoCalculoDoCampoDoseInsumos = ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.PLANOSAFRA_BLOQUEARATUALIZACAODECALCULODOCAMPODOSEINSUMOS);
            }
            catch (Exception) { }

            int naoArredondarNumeroUnidades;
            // A filial parameter value of 1 turns off fraction rounding. A missing or non-numeric
            // value parses to 0 and leaves rounding on.
            int.TryParse(DCParametro.getParameterValue("NAOARREDONDAR_NUMEROUNIDADES_PLANOINSUMO", MobileContext.Instance.getIdFilial()), out naoArredondarNumeroUnidades);
            if (naoArredondarNumeroUnidades == 1)
                frac = 0;

            // Example: quantity 100, area 10, qtdapr 20 and fraction 2 give dose 10 and
            // recommended 5; since 5 is not a multiple of 2, GetProximoMultiplo raises it. With an
            // area of 0, the old dose stays and the recommended quantity becomes 0.
            if (modoCalc == 2)
            {
                insumoPlanejado.area = areaCampo.ToDecimal() ?? 0;
                insumoPlanejado.quantidade = quantidade.ToDecimal() ?? 0;
                if (insumoPlanejado.area > 0)
                    insumoPlanejado.dose = insumoPlanejado.quantidade / insumoPlanejado.area;
                insumoPlanejado.quantidadeRecomendada = insumoPlanejado.dose * insumoPlanejado.area / qtdapr;
                if (frac > 0 && insumoPlanejado.quantidadeRecomendada % frac != 0)
                    insumoPlanejado.quantidadeRecomendada = DCUtils.GetProximoMultiplo(insumoPlanejado.quantidadeRecomendada, frac) ?? 0;
            }
            else
            {
                // Recomputes only when the typed dose or area differs from the stored values,
                // setting recommended to dose times area divided by qtdapr.
                if (modoCalc == 0 && (insumoPlanejado.dose != (doseCampo.ToDecimal() ?? 0) || insumoPlanejado.area != (areaCampo.ToDecimal() ?? 0)))
                {
                    insumoPlanejado.area = areaCampo.ToDecimal() ?? 0;
                    insumoPlanejado.dose = doseCampo.ToDecimal() ?? 0;
                    insumoPlanejado.quantidadeRecomendada = insumoPlanejado.dose * insumoPlanejado.area / qtdapr;
                    if (frac > 0 && insumoPlanejado.quantidadeRecomendada % frac != 0)
                        insumoPlanejado.quantidadeRecomendada = DCUtils.GetProximoMultiplo(insumoPlanejado.quantidadeRecomendada, frac) ?? 0;
                }
                else if (insumoPlanejado.quantidadeRecomendada != (qtdeRecomendada.ToDecimal() ?? 0) ||
                    insumoPlanejado.area != (areaCampo.ToDecimal() ?? 0))
                {
                    insumoPlanejado.area = areaCampo.ToDecimal() ?? 0;

                    if (modoCalc == 1)
                    {
                        // The typed recommended quantity becomes a total quantity, the dose is
                        // derived from it, and the recommended quantity is rebuilt from the dose.
                        // When area is above 0, this gives back the typed value before fraction
                        // rounding.
                        insumoPlanejado.quantidade = (qtdeRecomendada.ToDecimal() ?? 0) * qtdapr;
                        if (insumoPlanejado.area > 0)
                            insumoPlanejado.dose = insumoPlanejado.quantidade / insumoPlanejado.area;
                        insumoPlanejado.quantidadeRecomendada = insumoPlanejado.dose * insumoPlanejado.area / qtdapr;
                        if (frac > 0 && insumoPlanejado.quantidadeRecomendada % frac != 0)
                            insumoPlanejado.quantidadeRecomendada = DCUtils.GetProximoMultiplo(insumoPlanejado.quantidadeRecomendada, frac) ?? 0;
                    }
                    else
                    {
                        // Runs only when modoCalc is neither 0, 1 nor 2 and the typed recommended
                        // quantity or area changed. The typed value is taken and raised to the
                        // next multiple of the pack fraction when it is not already one.
                        insumoPlanejado.quantidadeRecomendada = qtdeRecomendada.ToDecimal() ?? 0;
                        if (frac > 0 && insumoPlanejado.quantidadeRecomendada % frac != 0)
                            insumoPlanejado.quantidadeRecomendada = DCUtils.GetProximoMultiplo(insumoPlanejado.quantidadeRecomendada, frac) ?? 0;

                        // The dose is derived from the rounded recommended quantity, not the typed
                        // one.
                        if (insumoPlanejado.area > 0)
                            insumoPlanejado.dose = (insumoPlanejado.quantidadeRecomendada * qtdapr) / insumoPlanejado.area;
                    }
                }
            }

            // The total quantity is always rebuilt as dose times area, replacing the value set in
            // modes 1 and 2.
            insumoPlanejado.quantidade = insumoPlanejado.dose * insumoPlanejado.area;
            insumoPlanejado.estoquenapropriedade = estoquenapropriedade.ToDecimal() ?? 0;
            insumoPlanejado.estoquearetirar = estoqueretirar.ToDecimal() ?? 0;
            // Units to buy are recommended minus stock on the property minus stock to withdraw,
            // floored at 0. For example, 6 − 2 − 1 gives 3, while 6 − 5 − 3 becomes 0.
            insumoPlanejado.numeroUnidades = insumoPlanejado.quantidadeRecomendada - insumoPlanejado.estoquenapropriedade - insumoPlanejado.estoquearetirar;
            if (insumoPlanejado.numeroUnidades < 0)
                insumoPlanejado.numeroUnidades = 0;

            // With the lock on, the typed dose overwrites the stored dose after the quantity was
            // computed, so the saved quantity may come from a calculated dose that differs from
            // the saved dose.
            if (bloquearAtualizacaoDoCalculoDoCampoDoseInsumos)
                insumoPlanejado.dose = doseCampo.ToDecimal() ?? 0;

            return insumoPlanejado;
        }

        /// <summary>
        /// Returns the next multiple only when the typed count is not a multiple of the product
        /// fraction. A value that is already a multiple, a fraction of 0, a null product or an
        /// empty field all return 0, so 0 means no adjustment.
        /// </summary>
        public static decimal RecalculaNumeroUnidades(String numeroUnidadesCampo, Produto produto)
        {
            if (produto != null && !String.IsNullOrEmpty(numeroUnidadesCampo))
            {
                decimal numUnidades = numeroUnidadesCampo.ToDecimal().Value;
                decimal quantidadeFracao = produto.quantidadeFracao ?? 0;
                if (quantidadeFracao > 0 && !RegraGeral.isMultiplo(numUnidades, quantidadeFracao))
                    return RegraGeral.getProximoMultiplo(numUnidades, quantidadeFracao).Value;
            }
            return 0;
        }

        /// <summary>
        /// Prices the item and writes the total on the item when idPacoteInsumosPot is set, or
        /// otherwise on the product. The typed field is only checked for being non-negative; the
        /// totals use insumoPlanejado.numeroUnidades.
        /// </summary>
        public static InsumoPlanejado RecalculaTotal(InsumoPlanejado insumoPlanejado, Produto produto, string numeroUnidadesCampo)
        {
            if (String.IsNullOrEmpty(numeroUnidadesCampo))
                numeroUnidadesCampo = "0";

            // fatorPlano becomes 1 only when the item has a safra. If the repository returns no
            // safra, the lock check below is skipped and units times price is used.
            decimal fatorPlano = 0;
            Safra safra = null;
            if (insumoPlanejado.idSafra != null)
            {
                safra = SafraRepository.Instance.GetConfiguracaoPlanoSafraPorSafra((long)insumoPlanejado.idSafra);
                fatorPlano = 1;
            }

            //se o valor do insumo existir pega ele senao pega o valor do produto, quando existir;
            decimal valorVenda = Math.Round((insumoPlanejado.valor ?? (produto == null ? 0 : (produto.valor ?? 0))), 2);

            // A non-numeric field makes .Value throw here, and this method has no catch.
            if (numeroUnidadesCampo.ToDecimal().Value >= 0 && valorVenda >= 0)
            {
                if (insumoPlanejado.idPacoteInsumosPot != null)
                {
                    // With no units, only the unit value is set and the total is left as it was.
                    if ((insumoPlanejado.numeroUnidades ?? 0) == 0)
                        insumoPlanejado.valor = valorVenda;
                    else if (safra != null && fatorPlano != 0)
                    {
                        // When TravarValorTotalInsumo is 1, the plan's stored total wins over
                        // units times price; otherwise 3 units at 12.35 give 37.05.
                        if (safra.TravarValorTotalInsumo == 1)
                            insumoPlanejado.valor_total = insumoPlanejado.planoinsumo_valortotal ?? 0;
                        else
                            insumoPlanejado.valor_total = insumoPlanejado.numeroUnidades * valorVenda;
                    }
                    else
                        insumoPlanejado.valor_total = insumoPlanejado.numeroUnidades * valorVenda;
                }
                else if (produto != null)
                {
                    // Items without idPacoteInsumosPot write price and total to the product, not
                    // to the item. With no units, the product total takes the plan's stored total.
                    if ((insumoPlanejado.numeroUnidades ?? 0) == 0)
                    {
                        produto.valor = valorVenda;
                        produto.valor_total = insumoPlanejado.planoinsumo_valortotal ?? 0;
                    }
                    else if (fatorPlano != 0 && safra != null)
                    {
                        if (safra.TravarValorTotalInsumo == 1)
                            produto.valor_total = insumoPlanejado.planoinsumo_valortotal ?? 0;
                        else
                            produto.valor_total = insumoPlanejado.numeroUnidades * valorVenda;
                    }
                    else
                        produto.valor_total = insumoPlanejado.numeroUnidades * valorVenda;
                }
            }
            return insumoPlanejado;
        }
    }
}
