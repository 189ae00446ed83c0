/*
 * Validates and prepares Android form fields held as ItemForm entries. Validate walks a list,
 * skips hidden or dynamic fields, and runs each field's required check and then its
 * attr_validation check through Validation. Validation writes the error on the field and focuses
 * it, and the walk stops at the first failure. PrepareValidation adds a currency symbol and a
 * required marker to labels and can disable inputs, while BloquearCampos disables fields and
 * records them in itensBloqueados so a later call can re-enable just those. validaCPF, ValidaCNPJ
 * and ValidaRUC compute check digits and are chosen inside Validation by the getAtivaRuc setting.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.cm;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using AutoCompleteTextView = Android.Support.V7.Widget.AppCompatAutoCompleteTextView;

namespace com.pelnedex.crm.utils
{
    public class FormValidation
    {
        public FormValidation()
        {

        }
        /// <summary>
        /// Inputs that BloquearCampos itself disabled. Unblocking re-enables only entries found
        /// here, matched by Input.Id, so inputs that were already disabled stay disabled. This
        /// stays null until the first blocking call.
        /// </summary>
        List<ItemForm> itensBloqueados;

        enum Type
        {
            Decimal,
            Required,
            Cpf,
            Cnpj,
            Email,
            Fone,
            FoneLocal
        }

        /// <summary>
        /// Maps the attr_validation text to a check. Matching is exact and case-sensitive, and any
        /// other text falls back to Decimal, so "Email" with a capital runs the decimal check.
        /// </summary>
        Type ValidationStringToEnum(string type)
        {
            switch (type)
            {
                case "required":
                    return Type.Required;

                case "decimal":
                    return Type.Decimal;

                case "cpf":
                    return Type.Cpf;

                case "cnpj":
                    return Type.Cnpj;

                case "email":
                    return Type.Email;

                case "fone":
                    return Type.Fone;

                case "foneLocal":
                    return Type.FoneLocal;

                default:
                    return Type.Decimal;

            }
        }

        /// <summary>
        /// Read from the configuration repository on every access. When it is true, the Fone and
        /// FoneLocal length checks are skipped.
        /// </summary>
        bool DesabilitaMaskaraTelefone => ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.DESABILITAR_MASCARA_TELEFONE, "1");

        /// <summary>
        /// True only when the parameter for the current Contexto.Instance.IDFilial is exactly "1".
        /// It is read on every access.
        /// </summary>
        bool DESABILITAR_VALIDACAO_CPF_CNPJ => "1".Equals(DataUtils.GetParameterValue("DESABILITAR_VALIDACAO_CPF_CNPJ", Contexto.Instance.IDFilial));

        /// <summary>
        /// Runs one check on one field. A non-empty error is set on the field through Error, the
        /// field takes focus and false is returned; otherwise the result is true. If any step
        /// throws, the exception goes to DCUtils.EnviaInsights and true is returned, so the field
        /// counts as valid.
        /// </summary>
        bool Validation(CustomFormEditText item, Type type)
        {
            try
            {
                var error = string.Empty;
                string text = "";
                switch (type)
                {
                    case Type.Required:

                        // Text made only of whitespace counts as empty.
                        if (item.Text.Trim() == string.Empty)
                        {
                            error = Start.currentActivity.GetString(Resource.String.required);
                        }

                        break;

                    case Type.Decimal:

                        // Any value that converts below 1 fails, so 0, negatives and 0.50 are
                        // rejected, while 1 passes.
                        if (MobileContext.Instance.ConvertStringToDecimal($"{item.Text.Trim()}") < 1)
                        {
                            error = Start.currentActivity.GetString(Resource.String.Validation_Decimal);
                        }

                        break;

                    case Type.Email:

                        // Empty text passes here, which leaves emptiness to the required check.
                        // The pattern is matched against the untrimmed text: a local part of word
                        // characters, hyphens and dots, then either a bracketed dotted IPv4 prefix
                        // or dot-ended domain labels, and a final part of 2 to 4 letters or 1 to 3
                        // digits.
                        if (item.Text.Trim() != string.Empty && !Regex.IsMatch(item.Text, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$"))
                        {
                            error = Start.currentActivity.GetString(Resource.String.invalid_email);
                        }
                        break;

                    case Type.Cpf:
                        //Se for esse caso, não faz nada, continua com a string vazia.
                        if (!item.attr_isRequired && string.IsNullOrEmpty(item.Text))
                            error = string.Empty;
                        //Se desabilitar a validação do CPF ou CNPJ, nao valida o campo...
                        else if (DESABILITAR_VALIDACAO_CPF_CNPJ)
                            error = string.Empty;
                        else
                        {
                            // getAtivaRuc picks the rule. "1" runs ValidaRUC with weights up to
                            // 11, "0" runs the CPF check, and any other value checks nothing.
                            string ruc = MobileContext.Instance.getAtivaRuc();
                            if (ruc.Equals("1") && !ValidaRUC(item.getCPF(), 11))
                            {
                                error = Start.currentActivity.GetString(Resource.String.invalid_ruc);
                            }
                            if (ruc.Equals("0") && !validaCPF(item.getCPF()))
                            {
                                error = Start.currentActivity.GetString(Resource.String.invalid_cpf);
                            }
                        }
                        break;

                    case Type.Cnpj:
                        //Se desabilitar a validação do CPF ou CNPJ, nao valida o campo...
                        if (DESABILITAR_VALIDACAO_CPF_CNPJ || (!item.attr_isRequired && string.IsNullOrEmpty(item.Text)))
                            error = string.Empty;
                        else
                        {
                            // As in the CPF case, an empty optional field is not checked.
                            string cpfcnpj = MobileContext.Instance.getAtivaRuc();
                            // This uses the same switch as the CPF case: "1" validates as RUC, "0"
                            // as CNPJ, and anything else passes.
                            if (cpfcnpj.Equals("1") && !ValidaRUC(item.getCPF(), 11))
                                error = Start.currentActivity.GetString(Resource.String.invalid_ruc);

                            if (cpfcnpj.Equals("0") && !ValidaCNPJ(item.getCNPJ()))
                                error = Start.currentActivity.GetString(Resource.String.invalid_cnpj);
                        }

                        break;

                    case Type.Fone:

                        // Every non-digit is stripped, so "(11) 3333-444" leaves 9 digits and
                        // fails. Empty text passes, and 10 or more digits pass.
                        text = Regex.Replace(item.Text.Trim(), "[^0-9]*", "");
                        if (!DesabilitaMaskaraTelefone &&
                            (text.Length > 0 && text.Length < 10))
                        {
                            error = Start.currentActivity.GetString(Resource.String.invalid_fone);
                        }
                        break;

                    case Type.FoneLocal:

                        if (!DesabilitaMaskaraTelefone)
                        {
                            // The minimum digit count, which is also put into the message through
                            // string.Format.
                            int maxFoneLocal = 10;

                            text = Regex.Replace(item.Text.Trim(), "[^0-9]*", "");
                            if (text.Length > 0 && text.Length < maxFoneLocal)
                            {
                                error = string.Format(Start.currentActivity.GetString(Resource.String.invalid_fonelocal), maxFoneLocal.ToString());
                            }
                        }
                        break;
                }

                if (error != string.Empty)
                {
                    item.Error = error;
                    item.RequestFocus();
                    error = string.Empty;

                    return false;
                }

            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método Validation do FormValidation");
            }

            return true;
        }

        /// <summary>
        /// Returns false when the field's direct parent is a LinearLayout that is not visible. It
        /// also returns false when that LinearLayout sits in a TableRow that is not visible. Any
        /// other parent type, or no parent, gives true.
        /// </summary>
        bool CheckParentIsVisible(ref CustomFormEditText item)
        {
            try
            {
                if (item.Parent != null
                        && item.Parent is LinearLayout)
                {
                    if (((LinearLayout)item.Parent).Visibility != ViewStates.Visible)
                    {
                        return false;
                    }
                    else
                    {
                        if (((LinearLayout)item.Parent).Parent != null
                            && ((LinearLayout)item.Parent).Parent is TableRow
                            && ((TableRow)((LinearLayout)item.Parent).Parent).Visibility != ViewStates.Visible)
                        {
                            return false;
                        }
                    }

                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return true;
        }

        /// <summary>The fields given as an array (Validate of the list).</summary>
        public bool Validate(ItemForm[] itens)
        {
            return Validate(new List<ItemForm>(itens ?? new ItemForm[0]));
        }

        /// <summary>The fields given as an array (PrepareValidation of the list).</summary>
        public void PrepareValidation(ItemForm[] items, bool bloqueia = false, bool bloqueiaBotoes = true, PVMoeda pvMoeda = null, bool reset = false, PVMoeda pvMoedaEntidade = null)
        {
            PrepareValidation(new List<ItemForm>(items ?? new ItemForm[0]), bloqueia, bloqueiaBotoes, pvMoeda, reset, pvMoedaEntidade);
        }

        /// <summary>
        /// Returns false for a null list or when any step throws. Only CustomFormEditText inputs
        /// not marked CampoDinamico are checked. The first field that fails ends the walk, so later
        /// fields are not checked in that call.
        /// </summary>
        public bool Validate(List<ItemForm> itens)
        {
            try
            {
                if (itens == null)
                {
                    return false;
                }
                foreach (var formItem in itens)
                {
                    if (formItem.Input != null && formItem.Input is CustomFormEditText && !((CustomFormEditText)formItem.Input).CampoDinamico)
                    {
                        CustomFormEditText item = (CustomFormEditText)formItem.Input;

                        bool parentVisible = true;
                        try
                        {
                            // Both the parent and the grandparent must be visible. If this
                            // expression throws, the catch treats the field as visible.
                            parentVisible = ((View)item.Parent).Visibility == ViewStates.Visible && ((View)item.Parent.Parent).Visibility == ViewStates.Visible;
                        }
                        catch
                        {
                            //Parent pode ser nulo caso o item tenha sido redimensionado ao ser transferido...
                            parentVisible = true;
                        }

                        if (item.Visibility == ViewStates.Visible && parentVisible)
                        {
                            // The && operators evaluate left to right. Validation has therefore
                            // already set the error and the focus by the time CheckParentIsVisible
                            // runs. A failure inside a hidden LinearLayout or TableRow does not
                            // stop the walk. The required check runs before the attr_validation
                            // check.
                            if (item.attr_isRequired && !Validation(item, ValidationStringToEnum("required")) && CheckParentIsVisible(ref item))
                            {
                                return false;
                            }

                            if (item.attr_validation != null && !Validation(item, ValidationStringToEnum(item.attr_validation)) && CheckParentIsVisible(ref item))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds the currency symbol and the " *" marker to labels, and can disable every input.
        /// Calling it repeatedly yields the same label text.
        /// </summary>
        /// <remarks>
        /// reset enables every input first, so a field an earlier call blocked comes back when this
        /// call does not block; pvMoedaEntidade is the currency under the name the order screens give.
        /// </remarks>
        public void PrepareValidation(List<ItemForm> items, bool bloqueia = false, bool bloqueiaBotoes = true, PVMoeda pvMoeda = null, bool reset = false, PVMoeda pvMoedaEntidade = null)
        {
            // When both are given, pvMoeda takes precedence.
            pvMoeda = pvMoeda ?? pvMoedaEntidade;
            if (reset)
                foreach (var item in items.Where(i => i?.Input != null))
                    item.Input.Enabled = true;
            foreach (var itemForm in items)
            {
                if (itemForm.Input != null)
                {
                    // The match uses the exact runtime type name, so a subclass with another name
                    // gets no label changes. Such an input can still be disabled below.
                    var inputType = itemForm.Input.GetType().Name;

                    if (inputType == "CustomFormEditText"
                        || inputType == "CustomFormRoundedEditText"
                        || inputType == "CustomFormAutoCompleteTextView"
                        || inputType == "CustomFormTextView"
                        || inputType == "TextView"
                        || inputType == "DCTextView"
                        )
                    {
                        if (itemForm.Label != null)
                        {
                            var typeView = itemForm.Label.GetType().Name;
                            if (typeView.Equals("TextView") || typeView.Equals("CustomFormTextView") || typeView.Equals("DCTextView"))
                            {
                                if (inputType.Equals("CustomFormEditText") && ((CustomFormEditText)itemForm.Input).attr_monetarioTipoMonetario == TipoMonetario.MOEDA)
                                {
                                    // The symbol is empty when pvMoeda is null or its Simbolo is
                                    // null or empty, and in that case the label is left as it is.
                                    // With Simbolo " R$ " the result is "(R$)".
                                    var symbol = !pvMoeda?.Simbolo.IsNullOrEmpty() == true ? $"({pvMoeda.Simbolo.Trim()})" : string.Empty;

                                    if (!symbol.IsNullOrEmpty())
                                    {
                                        // An earlier symbol and the required marker are stripped
                                        // before the symbol is appended, so repeated calls give
                                        // the same text. For example, "Valor (R$) *" becomes
                                        // "Valor", then "Valor (R$)", and the required step below
                                        // restores " *".
                                        itemForm.Label.Text = itemForm.Label.Text.Replace($" {symbol}", string.Empty).Replace(" *", "");

                                        itemForm.Label.Text = $"{itemForm.Label.Text} {symbol}";
                                    }
                                }

                                // The marker is added only once, and a CustomFormEditText that is
                                // no longer required loses it. Labels of other input types keep
                                // whatever marker they already have.
                                if (itemForm.Input is CustomFormEditText && ((CustomFormEditText)itemForm.Input).attr_isRequired)
                                {
                                    if (!itemForm.Label.Text.Contains(" *"))
                                    {
                                        itemForm.Label.Text = $"{itemForm.Label.Text} *";
                                    }
                                }
                                else if (itemForm.Input is CustomFormEditText && itemForm.Label.Text.Contains(" *"))
                                {
                                    itemForm.Label.Text = itemForm.Label.Text.Replace(" *", "");
                                }
                            }
                        }
                    }

                    // Blocking applies to every item with a non-null Input, whatever its type.
                    // With bloqueiaBotoes false, Button inputs stay enabled.
                    if (bloqueia)
                    {
                        if (bloqueiaBotoes)
                        {
                            itemForm.Input.Enabled = false;
                        }
                        else
                        if (!(itemForm.Input is Button))
                        {
                            itemForm.Input.Enabled = false;
                        }

                        // These edit types also stop being focusable in touch mode, so touching
                        // them does not give them focus.
                        if (inputType == "EditText" || inputType == "CustomFormEditText" || inputType == "CustomFormRoundedEditText")
                        {
                            ((EditText)itemForm.Input).FocusableInTouchMode = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Disables the inputs of itens, or re-enables them when bloquear is false. An unblock
        /// before any block returns at once. Blocking records only inputs that were enabled.
        /// Unblocking re-enables only recorded inputs with the same Input.Id and removes them from
        /// the record. Exceptions are sent to DCUtils.EnviaInsights and not rethrown.
        /// </summary>
        public void BloquearCampos(List<ItemForm> itens, bool bloquear = true)
        {
            try
            {
                if (!bloquear && itensBloqueados == null)
                {
                    return;
                }

                if (itensBloqueados == null)
                {
                    itensBloqueados = new List<ItemForm>();
                }
                foreach (var item in itens)
                {
                    if (item.Input != null)
                    {
                        if (bloquear)
                        {
                            if (item.Input.Enabled)
                            {
                                item.Input.Enabled = false;
                                itensBloqueados.Add(item);
                            }
                        }
                        else
                        {
                            if (itensBloqueados != null)
                            {
                                ItemForm itemBloqueado = itensBloqueados.Where(s => s.Input.Id == item.Input.Id).FirstOrDefault();

                                if (itemBloqueado != null)
                                {
                                    itensBloqueados.Remove(itemBloqueado);
                                    item.Input.Enabled = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e);
            }
        }

        #region FUNCOES GERAIS DE FORMATACAO

        /// <summary>
        /// Checks a CPF by its two check digits after removing dots and hyphens; anything other
        /// than 11 characters fails. Each check digit comes from a weighted sum mod 11: remainders
        /// 0 and 1 give 0, and other remainders give 11 minus the remainder. For 111.444.777 the
        /// first sum is 162, which leaves 8 and gives 3. The second sum, with that 3, is 204, which
        /// leaves 6 and gives 5, so 111.444.777-35 passes. int.Parse throws on a non-digit
        /// character, and this method does not catch it.
        /// </summary>
        public bool validaCPF(string CPF)
        {
            int[] multiplicador1 = new int[9] { 10, 9, 8, 7, 6, 5, 4, 3, 2 };
            int[] multiplicador2 = new int[10] { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 };

            CPF = CPF.Trim();
            CPF = CPF.Replace(".", "").Replace("-", "");
            if (CPF.Length != 11)
                return false;

            string tempCpf = CPF.Substring(0, 9);
            string digito;
            int soma = 0;
            int resto;

            for (int i = 0; i < 9; i++)
            {
                soma += int.Parse(tempCpf[i].ToString()) * multiplicador1[i];
            }

            resto = soma % 11;
            if (resto < 2)
            {
                resto = 0;
            }
            else
            {
                resto = 11 - resto;
            }

            digito = resto.ToString();
            tempCpf = tempCpf + digito;
            soma = 0;

            for (int i = 0; i < 10; i++)
            {
                soma += int.Parse(tempCpf[i].ToString()) * multiplicador2[i];
            }

            resto = soma % 11;
            if (resto < 2)
            {
                resto = 0;
            }
            else
            {
                resto = 11 - resto;
            }

            digito = digito + resto.ToString();

            // The input is exactly 11 characters here, so EndsWith compares its last two
            // characters with the two computed digits.
            return CPF.EndsWith(digito);
        }

        /// <summary>
        /// Uses the same scheme as validaCPF on 14 characters, after removing dots, hyphens and
        /// slashes. The weights are 5..2, 9..2 and then 6..2, 9..2. For 11.222.333/0001 the first
        /// sum is 102, which leaves 3 and gives 8. The second sum is 120, which leaves 10 and gives
        /// 1, so 11.222.333/0001-81 passes. A non-digit character makes int.Parse throw, and the
        /// catch returns false.
        /// </summary>
        public bool ValidaCNPJ(string cnpj)
        {
            string digito = string.Empty;

            try
            {
                int[] multiplicador1 = new int[12] { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };
                int[] multiplicador2 = new int[13] { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };

                cnpj = cnpj.Trim();
                cnpj = cnpj.Replace(".", "").Replace("-", "").Replace("/", "");

                if (cnpj.Length != 14)
                    return false;

                int soma, resto;

                string tempCnpj = cnpj.Substring(0, 12);

                soma = 0;
                for (int i = 0; i < 12; i++)
                {
                    soma += int.Parse(tempCnpj[i].ToString()) * multiplicador1[i];
                }
                resto = (soma % 11);
                if (resto < 2)
                {
                    resto = 0;
                }
                else
                {
                    resto = 11 - resto;
                }
                digito = resto.ToString();
                tempCnpj = tempCnpj + digito;

                soma = 0;

                for (int i = 0; i < 13; i++)
                {
                    soma += int.Parse(tempCnpj[i].ToString()) * multiplicador2[i];
                }

                resto = (soma % 11);
                if (resto < 2)
                {
                    resto = 0;
                }
                else
                {
                    resto = 11 - resto;
                }
                digito = digito + resto.ToString();
            }
            catch
            {
                return false;
            }

            return cnpj.EndsWith(digito);
        }

        /// <summary>
        /// Checks the last character of valor as a mod-11 check digit. basemax caps the weights,
        /// which run 2, 3, ... up to basemax and then start again at 2.
        /// </summary>
        public bool ValidaRUC(string valor, int basemax)
        {
            // The check digit is taken before hyphens are removed, so it is the last character of
            // the input as given. An empty valor makes Substring throw.
            string dv = valor.Substring(valor.Length - 1, 1);
            valor = valor.Replace("-", "");
            string caracter;
            string novonum = "";
            int suma = 0;

            for (int i = 0; i < valor.Length; i++)
            {
                caracter = valor[i].ToString();

                // Bytes 48 to 57 are the ASCII digits. Any other character is replaced by its
                // ASCII code in decimal, so "A" adds "65".
                if (System.Text.Encoding.ASCII.GetBytes(caracter)[0] > 47 && System.Text.Encoding.ASCII.GetBytes(caracter)[0] < 58)
                {
                    novonum += caracter;
                }
                else
                {
                    novonum += System.Text.Encoding.ASCII.GetBytes(caracter)[0].ToString();
                }
            }

            int k = 2;
            int total = 0;
            // The walk starts one place before the end, which skips the check digit, and moves
            // right to left. For "1234567-9" the sum is 7·2+6·3+5·4+4·5+3·6+2·7+1·8 = 112. That
            // leaves remainder 2, so the expected digit is 9 and the value passes.
            for (int i = novonum.Length - 2; i >= 0; i--)
            {
                if (k > basemax)
                {
                    k = 2;
                }
                int numero = Convert.ToInt32(novonum[i].ToString());
                total += (numero * k);
                k++;
            }

            int resto = total % 11;

            // Remainders 0 and 1 give 0.
            if (resto > 1)
            {
                suma = 11 - resto;
            }
            else
            {
                suma = 0;
            }

            return suma.ToString() == dv;
        }

        #endregion
    }
}
