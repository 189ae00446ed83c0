/*
 * Copies the stored "motivo não fechamento" record of the current oportunidade into the dynamic
 * input fields of that section of the screen, then into its free-text description box. The single
 * method walks _ListaDeCamposDinamicosMotivoNaoFechamento and matches each field by CampoNome. It
 * sets the field's Valor, either as a SeletorClass carrying an Id and a ready Descricao for
 * pick-list fields or as the raw value for typed fields, and then redraws the field. Child fields
 * of each input are filled in a second pass inside the same loop iteration. Two cases query
 * business objects to decide whether child fields are enabled or shown, and those refresh through
 * _DynamicInputCoreMotivoNaoFechamento.Update rather than through UpdateInput.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using com.pelnedex.crm.activities.oportunidade;
using com.pelnedex.crm.com.pelnedex.crm.utils.DynamicInputsCore;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.utils.componentes;
using CRM;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.enums;
using CRM.Integracao;
using CRM.Regras.regras;
using Newtonsoft.Json.Linq;
using Refractored.Controls;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Drarator.Commom;

namespace com.pelnedex.crm.activities.oportunidade
{
    public partial class OportunidadeActivity : CRMActivity, View.IOnClickListener
    {
        /// <summary>
        /// Each branch writes only when the stored value is present (not null, true for the yes/no
        /// flags, non-zero for stock unavailability). A field whose value is absent keeps whatever
        /// it already held, and a stored value whose field is not in the list is not shown. The
        /// fields therefore need to exist before this runs, or nothing is filled.
        /// </summary>
        private async Task AplicaValoresEmCamposMotivoNaoFechamento()
        {
            // With no MotivoNaoFechamento the method does nothing at all, including leaving the
            // description text box untouched.
            if (oportunidade.MotivoNaoFechamento != null)
            {
                foreach (var ci in _ListaDeCamposDinamicosMotivoNaoFechamento)
                {
                    // Matching is an exact, case-sensitive string comparison, so CampoNome must be
                    // spelled as written here, for example "IDGRupo" and "IDEmpresaconcorrente".
                    // The ifs are independent rather than else-if, so every name is tested for
                    // every field.
                    if (ci.CampoNome == "IDGRupo")
                    {
                        if (oportunidade.MotivoNaoFechamento.IDGRupo != null)
                        {
                            // The cast to long follows the null check. Descricao comes from the
                            // companion *Descricao property, so the selector can show its text
                            // without looking the id up again.
                            ci.Valor = new SeletorClass() { Id = (long)oportunidade.MotivoNaoFechamento.IDGRupo, Descricao = oportunidade.MotivoNaoFechamento.IDGRupoDescricao };
                            await ci.UpdateInput();
                        }
                    }
                    if (ci.CampoNome == "IDMarca")
                    {
                        if (oportunidade.MotivoNaoFechamento.IDMarca != null)
                        {
                            ci.Valor = new SeletorClass() { Id = (long)oportunidade.MotivoNaoFechamento.IDMarca, Descricao = oportunidade.MotivoNaoFechamento.IDMarcaDescricao };
                            await ci.UpdateInput();
                        }
                    }
                    if (ci.CampoNome == "IDProduto")
                    {
                        if (oportunidade.MotivoNaoFechamento.IDProduto != null)
                        {
                            ci.Valor = new SeletorClass() { Id = (long)oportunidade.MotivoNaoFechamento.IDProduto, Descricao = oportunidade.MotivoNaoFechamento.IDProdutoDescricao };
                            await ci.UpdateInput();
                        }
                    }
                    if (ci.CampoNome == "ComprouDaConcorrencia")
                    {
                        // Only a true answer is written, so a stored false leaves the field as it
                        // was. Convert.ToInt64(true) gives Id 1.
                        if (oportunidade.MotivoNaoFechamento.ComprouDaConcorrencia == true)
                        {
                            ci.Valor = new SeletorClass() { Id = Convert.ToInt64(oportunidade.MotivoNaoFechamento.ComprouDaConcorrencia), Descricao = oportunidade.MotivoNaoFechamento.ComprouDaConcorrencia ? TZ.TXT_SIM() : TZ.TXT_NAO() };
                            await ci.UpdateInput();
                        }
                    }
                    if (ci.CampoNome == "PretendeComprarNoFuturo")
                    {
                        if (oportunidade.MotivoNaoFechamento.PretendeComprarNoFuturo == true)
                        {
                            ci.Valor = new SeletorClass() { Id = Convert.ToInt64(oportunidade.MotivoNaoFechamento.PretendeComprarNoFuturo), Descricao = oportunidade.MotivoNaoFechamento.PretendeComprarNoFuturo ? TZ.TXT_SIM() : TZ.TXT_NAO() };
                            // When the customer plans to buy later, the children are made required
                            // and enabled. List.ForEach takes the async lambda as async void, so
                            // the loop does not wait for each child's UpdateInput to finish before
                            // moving on to ci.UpdateInput.
                            ci.Childs.ForEach(async x =>
                            {
                                x.IsRequired = true;
                                x.Enabled = true;
                                await x.UpdateInput();
                            });
                            await ci.UpdateInput();
                        }
                    }
                    if (ci.CampoNome == "IDEmpresaconcorrente")
                    {
                        if (oportunidade.MotivoNaoFechamento.IDEmpresaconcorrente != null)
                        {
                            ci.Valor = new SeletorClass() { Id = (long)oportunidade.MotivoNaoFechamento.IDEmpresaconcorrente, Descricao = oportunidade.MotivoNaoFechamento.IDEmpresaconcorrenteDescricao };
                            await ci.UpdateInput();
                        }
                    }
                    if (ci.CampoNome == "PrecoConcorrente")
                    {
                        if (oportunidade.MotivoNaoFechamento.PrecoConcorrente != null)
                        {
                            // Price and year are assigned as raw values rather than SeletorClass,
                            // because these are typed inputs, not pick lists.
                            ci.Valor = oportunidade.MotivoNaoFechamento.PrecoConcorrente;
                            await ci.UpdateInput();
                        }
                    }
                    if (ci.CampoNome == "Ano")
                    {
                        if (oportunidade.MotivoNaoFechamento.Ano != null)
                        {
                            ci.Valor = oportunidade.MotivoNaoFechamento.Ano;
                            await ci.UpdateInput();
                        }
                    }
                    if (ci.CampoNome == "IndisponibilidadeDeEstoque")
                    {
                        // Zero means no answer was stored. Code 1 gets the IM description and any
                        // other non-zero code gets the FA description; for example, a stored 2
                        // yields Id 2 with the FA text.
                        if (oportunidade.MotivoNaoFechamento.IndisponibilidadeDeEstoque != 0)
                        {
                            ci.Valor = new SeletorClass()
                            {
                                Id = Convert.ToInt64(oportunidade.MotivoNaoFechamento.IndisponibilidadeDeEstoque),
                                Descricao = oportunidade.MotivoNaoFechamento.IndisponibilidadeDeEstoque == 1 ?
                                IndisponibilidadeDeEstoqueEnum.IM.GetEnumDescription() : IndisponibilidadeDeEstoqueEnum.FA.GetEnumDescription()
                            };
                            await ci.UpdateInput();
                        }
                    }
                    if (ci.CampoNome == "IDDiferencialCondicaoDePagamento")
                    {
                        if (oportunidade.MotivoNaoFechamento.IDDiferencialCondicaoDePagamento != null)
                        {
                            ci.Valor = new SeletorClass() { Id = (long)oportunidade.MotivoNaoFechamento.IDDiferencialCondicaoDePagamento, Descricao = oportunidade.MotivoNaoFechamento.IDDiferencialCondicaoDePagamentoDescricao };
                            await ci.UpdateInput();
                        }
                    }
                    if (ci.CampoNome == "IDOrigemCompra")
                    {
                        if (oportunidade.MotivoNaoFechamento.IDOrigemCompra != null)
                        {
                            ci.Valor = new SeletorClass() { Id = (long)oportunidade.MotivoNaoFechamento.IDOrigemCompra, Descricao = oportunidade.MotivoNaoFechamento.IDOrigemCompraDescricao };
                            await ci.UpdateInput();
                        }
                    }
                    if (ci.CampoNome == "IDMotivoDesistencia")
                    {
                        if (oportunidade.MotivoNaoFechamento.IDMotivoDesistencia != null)
                        {
                            ci.Valor = new SeletorClass() { Id = (long)oportunidade.MotivoNaoFechamento.IDMotivoDesistencia, Descricao = oportunidade.MotivoNaoFechamento.IDMotivoDesistenciaDescricao };
                            await ci.UpdateInput();
                        }
                    }
                    if (ci.CampoNome == "IDTipoInsatisfacao")
                    {
                        if (oportunidade.MotivoNaoFechamento.IDTipoInsatisfacao != null)
                        {
                            ci.Valor = new SeletorClass() { Id = (long)oportunidade.MotivoNaoFechamento.IDTipoInsatisfacao, Descricao = oportunidade.MotivoNaoFechamento.IDTipoInsatisfacaoDescricao };

                            // The child fields (such as IDDepartamentoGeradorInsatisfacao) become
                            // required and enabled if the dissatisfaction type has at least one
                            // generating department, or if a department is already stored. For
                            // example, a type with no departments but a saved department still
                            // enables them, so the saved value can be shown.
                            if ((await new DepartamentoGeradorInsatisfacaoBO(null, null).GetListDepartamentoGeradorInsatisfacaoAsync((long)oportunidade.MotivoNaoFechamento.IDTipoInsatisfacao)).Count > 0 ||
                               oportunidade.MotivoNaoFechamento.IDDepartamentoGeradorInsatisfacao != null)
                            {
                                // Same enabling as for the purchase-intent children, but the
                                // lambda is synchronous and UpdateInput is called without awaiting
                                // it.
                                ci.Childs.ForEach(x =>
                                {
                                    x.IsRequired = true;
                                    x.Enabled = true;
                                    x.UpdateInput();
                                });
                            }
                            // This field refreshes through the input core by field name instead of
                            // ci.UpdateInput, so the core redraws it along with its children.
                            _DynamicInputCoreMotivoNaoFechamento.Update(new List<string> { ci.CampoNome });
                        }
                    }
                    if (ci.CampoNome == "IDTipoIndeferimentoCredito")
                    {
                        if (oportunidade.MotivoNaoFechamento.IDTipoIndeferimentoCredito != null)
                        {
                            ci.Valor = new SeletorClass() { Id = (long)oportunidade.MotivoNaoFechamento.IDTipoIndeferimentoCredito, Descricao = oportunidade.MotivoNaoFechamento.IDTipoIndeferimentoCreditoDescricao };
                            // The credit-refusal type is loaded by id, and ShowChilds is set only
                            // when IndeferidoViaBanco is true, which reveals the bank/cooperative
                            // child. Otherwise ShowChilds is left as it was, not set to false.
                            if ((await new TipoIndeferimentoCreditoBO(null, null).GetTipoIndeferimentoCreditoPorIdAsync((long)oportunidade.MotivoNaoFechamento.IDTipoIndeferimentoCredito)).IndeferidoViaBanco == true)
                            {
                                ci.ShowChilds = true;
                            }
                            // As with the dissatisfaction type, the redraw goes through the core
                            // so the ShowChilds change takes effect.
                            _DynamicInputCoreMotivoNaoFechamento.Update(new List<string> { ci.CampoNome });
                        }
                    }
                    if (ci.CampoNome == "IDProdutoConcorrente")
                    {
                        if (oportunidade.MotivoNaoFechamento.IDProdutoConcorrente != null)
                        {
                            ci.Valor = new SeletorClass() { Id = (long)oportunidade.MotivoNaoFechamento.IDProdutoConcorrente, Descricao = oportunidade.MotivoNaoFechamento.IDProdutoConcorrenteDescricao };
                            await ci.UpdateInput();
                        }
                    }

                    // The child pass runs for every field that has children, after the parent's
                    // branch above. Children enabled or revealed there therefore receive their
                    // stored values in the same iteration. Child names are matched without regard
                    // to which parent owns them.
                    if (ci.Childs != null)
                    {
                        foreach (var IC in ci.Childs)
                        {
                            // TempoMes is a typed value and is written whenever it is present.
                            if (IC.CampoNome == "TempoMes")
                            {
                                if (oportunidade.MotivoNaoFechamento.TempoMes != null)
                                {
                                    IC.Valor = oportunidade.MotivoNaoFechamento.TempoMes;
                                    await IC.UpdateInput();
                                }
                            }
                            if (IC.CampoNome == "ProgramarAlerta")
                            {
                                // Like the top-level flags, the alert is written only when true
                                // (Id 1, yes text), and a false alert leaves the child untouched.
                                if (oportunidade.MotivoNaoFechamento.ProgramarAlerta == true)
                                {
                                    IC.Valor = new SeletorClass() { Id = Convert.ToInt64(oportunidade.MotivoNaoFechamento.ProgramarAlerta), Descricao = oportunidade.MotivoNaoFechamento.ProgramarAlerta ? TZ.TXT_SIM() : TZ.TXT_NAO() };
                                    await IC.UpdateInput();
                                }
                            }
                            // The Id and Descricao come from the stored department, independent of
                            // whether the department list query above returned anything.
                            if (IC.CampoNome == "IDDepartamentoGeradorInsatisfacao")
                            {
                                if (oportunidade.MotivoNaoFechamento.IDDepartamentoGeradorInsatisfacao != null)
                                {
                                    IC.Valor = new SeletorClass() { Id = (long)oportunidade.MotivoNaoFechamento.IDDepartamentoGeradorInsatisfacao, Descricao = oportunidade.MotivoNaoFechamento.IDDepartamentoGeradorInsatisfacaoDescricao };
                                    await IC.UpdateInput();
                                }
                            }
                            // This child is usually revealed by the credit-refusal branch through
                            // ShowChilds, but its value is written whenever an id is stored.
                            if (IC.CampoNome == "IDBancoCooperativa")
                            {
                                if (oportunidade.MotivoNaoFechamento.IDBancoCooperativa != null)
                                {
                                    IC.Valor = new SeletorClass() { Id = (long)oportunidade.MotivoNaoFechamento.IDBancoCooperativa, Descricao = oportunidade.MotivoNaoFechamento.IDBancoCooperativaDescricao };
                                    await IC.UpdateInput();
                                }
                            }
                        }
                    }
                }


                // The description text is copied only while its label is visible; a hidden label
                // leaves the text box with its current content.
                if (ovLBL_DescricaoMotivoNaoFechamento.Visibility == ViewStates.Visible)
                {
                    ovTXT_DescricaoMotivoNaoFechamento.Text = oportunidade.MotivoNaoFechamento.DescricaoMotivoNaoFechamento;
                }
            }
        }
    }
}
