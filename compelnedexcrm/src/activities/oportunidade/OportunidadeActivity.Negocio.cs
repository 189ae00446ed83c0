/*
 * Copies the values of the dynamic "motivo de não fechamento" form inputs into
 * oportunidade.MotivoNaoFechamento and validates a few of them on the way. The work runs inside a
 * delegate passed to DroidUtils.ExecuteTask, and the awaited bool is the method's result. True
 * means the object is filled and may be saved. False means a validation message was shown or an
 * exception was reported.
 */
#region :. Usings

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.agenda;
using com.pelnedex.crm.arquitetura.cm;
using com.pelnedex.crm.arquitetura.cm.geral;
using SignaturePad;
using CRM.DAO;
using com.pelnedex.crm.utils;
using CRM_Mobile.Domain;
using com.pelnedex.crm.com.pelnedex.crm.utils.DynamicInputsCore;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.oportunidade;
using Xamarin.Essentials;
using System.Threading.Tasks;
using Drarator.Commom;
using System.Runtime.CompilerServices;
using Contexto = CRM.DAO.Contexto;

#endregion


namespace com.pelnedex.crm.activities.oportunidade
{
    public partial class OportunidadeActivity
    {
        /// <summary>
        /// Associa os valores de tela do motivo de não fechamento e valida os dados
        /// </summary>
        private async Task<bool> AssociaValoresSalvarMotivoNaoFechamento()
        {
            try
            {
                // The existing object is reused when present, so any field whose input is absent
                // from the list keeps its earlier value.
                oportunidade.MotivoNaoFechamento = oportunidade.MotivoNaoFechamento ?? new OportunidadeMotivoNaoFechamento();

                return await DroidUtils.ExecuteTask(() =>
                {
                    // With no dynamic list, only the description and opportunity ID below are set,
                    // and the method returns true.
                    if (_ListaDeCamposDinamicosMotivoNaoFechamento != null)
                    {
                        // Each input is tested against every field name with exact, case-sensitive
                        // comparisons, so "IDGRupo" must match the CampoNome spelling precisely.
                        foreach (DynamicInputs input in _ListaDeCamposDinamicosMotivoNaoFechamento)
                        {
                            if (input.CampoNome == "IDGRupo") oportunidade.MotivoNaoFechamento.IDGRupo = ((SeletorClass)input.Valor)?.Id;
                            if (input.CampoNome == "IDMarca") oportunidade.MotivoNaoFechamento.IDMarca = ((SeletorClass)input.Valor)?.Id;
                            if (input.CampoNome == "IDProduto") oportunidade.MotivoNaoFechamento.IDProduto = ((SeletorClass)input.Valor)?.Id;
                            // A selector whose Id is non-zero becomes true, and an Id of 0 becomes
                            // false; PretendeComprarNoFuturo follows the same rule.
                            if (input.CampoNome == "ComprouDaConcorrencia") oportunidade.MotivoNaoFechamento.ComprouDaConcorrencia = ((SeletorClass)input.Valor).Id != 0 ? true : false;
                            if (input.CampoNome == "PretendeComprarNoFuturo") oportunidade.MotivoNaoFechamento.PretendeComprarNoFuturo = ((SeletorClass)input.Valor).Id != 0 ? true : false;
                            if (input.CampoNome == "IDEmpresaconcorrente") oportunidade.MotivoNaoFechamento.IDEmpresaconcorrente = ((SeletorClass)input.Valor)?.Id;
                            if (input.CampoNome == "PrecoConcorrente")
                            {
                                // A zero price stops the save only when the input is required. An
                                // optional input stores 0 as given.
                                if (input.IsRequired && input.Valor == 0)
                                {
                                    DroidUtils.MostraMensagem($"{input.NomenclaturaDoInput} {TZ.MSG_DEVESERMAIORQUEZERO()}");
                                    // Returning false here leaves any fields assigned earlier in
                                    // the loop already changed on MotivoNaoFechamento.
                                    return false;
                                }

                                oportunidade.MotivoNaoFechamento.PrecoConcorrente = input.Valor;
                            }
                            if (input.CampoNome == "Ano")
                            {
                                // The limit is the year of Contexto.Instance.DataHoraAtual. A
                                // value equal to that year is accepted, while one year above it is
                                // rejected, the input is focused and given the error border.
                                if (input.Valor > Contexto.Instance.DataHoraAtual.Year)
                                {
                                    input.FormEditText.RequestFocus();
                                    input.FormEditText.SetBackgroundResource(Resource.Drawable.borda_erro);
                                    DCUtils.MostraMensagem(string.Format(GetString(Resource.String.checkin_AnoInferiorAnoAtual), input.NomenclaturaDoInput));
                                    return false;
                                }
                                oportunidade.MotivoNaoFechamento.Ano = input.Valor;
                            }
                            // A null selection is stored as 0; otherwise the selector Id is cast
                            // to int.
                            if (input.CampoNome == "IndisponibilidadeDeEstoque") oportunidade.MotivoNaoFechamento.IndisponibilidadeDeEstoque = input.Valor == null ? 0 : (int)((SeletorClass)input.Valor).Id;
                            if (input.CampoNome == "IDDiferencialCondicaoDePagamento") oportunidade.MotivoNaoFechamento.IDDiferencialCondicaoDePagamento = ((SeletorClass)input.Valor)?.Id;
                            if (input.CampoNome == "IDOrigemCompra") oportunidade.MotivoNaoFechamento.IDOrigemCompra = ((SeletorClass)input.Valor)?.Id;
                            if (input.CampoNome == "IDMotivoDesistencia") oportunidade.MotivoNaoFechamento.IDMotivoDesistencia = ((SeletorClass)input.Valor)?.Id;
                            if (input.CampoNome == "IDTipoInsatisfacao") oportunidade.MotivoNaoFechamento.IDTipoInsatisfacao = ((SeletorClass)input.Valor)?.Id;

                            if (input.CampoNome == "IDTipoIndeferimentoCredito") oportunidade.MotivoNaoFechamento.IDTipoIndeferimentoCredito = ((SeletorClass)input.Valor)?.Id;
                            if (input.CampoNome == "IDProdutoConcorrente") oportunidade.MotivoNaoFechamento.IDProdutoConcorrente = ((SeletorClass)input.Valor)?.Id;
                            // Child inputs are read on every pass, whatever the parent's
                            // CampoNome, and they fill fields that belong only to sub-questions.
                            if (input.Childs != null)
                            {
                                foreach (DynamicInputs child in input.Childs)
                                {
                                    if (child.CampoNome == "TempoMes")
                                    {
                                        // The zero check on TempoMes applies only when the parent
                                        // input is required and its selected option has Id 1. In
                                        // every other case the child's value, including 0, is
                                        // stored.
                                        if (input.IsRequired && ((SeletorClass)input.Valor).Id == 1)
                                        {
                                            if (child.Valor == 0)
                                            {
                                                DroidUtils.MostraMensagem($"{child.NomenclaturaDoInput} {TZ.MSG_DEVESERMAIORQUEZERO()}");
                                                return false;
                                            }
                                        }
                                        oportunidade.MotivoNaoFechamento.TempoMes = child.Valor;
                                    }
                                    // ProgramarAlerta is read from the child input's own selector.
                                    if (child.CampoNome == "ProgramarAlerta") oportunidade.MotivoNaoFechamento.ProgramarAlerta = ((SeletorClass)child.Valor).Id != 0 ? true : false;
                                    // IDDepartamentoGeradorInsatisfacao and IDBancoCooperativa use
                                    // the null-conditional read, so an empty child selection
                                    // stores null.
                                    if (child.CampoNome == "IDDepartamentoGeradorInsatisfacao") oportunidade.MotivoNaoFechamento.IDDepartamentoGeradorInsatisfacao = ((SeletorClass)child.Valor)?.Id;
                                    if (child.CampoNome == "IDBancoCooperativa") oportunidade.MotivoNaoFechamento.IDBancoCooperativa = ((SeletorClass)child.Valor)?.Id;
                                }
                            }
                        }
                    }
                    // The free-text description is taken from the EditText on every successful
                    // pass, even when the dynamic list is null.
                    oportunidade.MotivoNaoFechamento.DescricaoMotivoNaoFechamento = ovTXT_DescricaoMotivoNaoFechamento.Text;
                    oportunidade.MotivoNaoFechamento.IDOportunidade = oportunidade.IDOportunidade; //para acertar detalhe,passando a oportunidade que acabou de salvar
                    return true;
                });
            }
            catch (System.Exception ex)
            {
                // Any exception that reaches this method is shown to the user by its message, and
                // false is returned, so callers treat it like a validation failure.
                DroidUtils.MostraMensagem(ex.Message);
                return false;
            }
        }
        
    }
}
