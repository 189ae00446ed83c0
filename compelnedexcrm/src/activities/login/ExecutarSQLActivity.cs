/*
 * Lets a user type SQL into a text box and run it against the app's local database, either as a
 * query whose rows are dumped as text or as one or more UPDATE statements whose affected-row
 * counts are shown. Both button handlers first rebuild the shared database contexts and point the
 * repository at them, so each run works on freshly loaded state. For queries, the table name after
 * FROM picks a domain class by reflection, and the repository's generic SelectSql is invoked for
 * that class. Errors from either path are sent through DCUtils.EnviaInsights and shown as a
 * message.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.arquitetura;
using com.pelnedex.crm.arquitetura.repository.arquitetura;
using CRM_Mobile.Domain;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.Regras;
using PCLStorage;
using System.IO;
using System.Reflection;

namespace com.pelnedex.crm.activities.login
{

    [Activity (Label = "ExecutarSQLActivity", ConfigurationChanges=ConfigChanges.Orientation|ConfigChanges.ScreenSize)]
    public class ExecutarSQLActivity : CRMActivity
    {
        /// <summary>
        /// Replaced on every button click, so it never carries state from one run to the next.
        /// </summary>
        private MobileContext contexto;
        private IArquiteturaRepository iarquiteturaRepository;
        public ExecutarSQLActivity() : base(2131559801, "", false, false) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When FechandoActivity reports true, the layout and click handlers are never set up.
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.Login_ExecutarSQL_ovLAY_Layout);

            FindViewById<Button>(Resource.Id.Login_ExecutarSQL_ovBTN_ExecutarSQL).Click += Login_ExecutarSQL_ovBTN_ExecutarSQL_Click;
            FindViewById<Button>(Resource.Id.Login_ExecutarSQL_ovBTN_UpdateSQL).Click += Login_ExecutarSQL_ovBTN_UpdateSQL_Click;
        }

        private async void Login_ExecutarSQL_ovBTN_UpdateSQL_Click(object sender, EventArgs e)
        {
            var Login_ExecutarSQL_ovTXT_ConsultaSQL = FindViewById<EditText>(Resource.Id.Login_ExecutarSQL_ovTXT_ConsultaSQL);
            var Login_ExecutarSQL_ovTXT_ResultadoSQL = FindViewById<EditText>(Resource.Id.Login_ExecutarSQL_ovTXT_ResultadoSQL);

            (sender as Button).RequestFocus();

            // An empty query box only shows a message; no context is rebuilt and nothing runs.
            if (String.IsNullOrEmpty(Login_ExecutarSQL_ovTXT_ConsultaSQL.Text))
            {
                DCUtils.MostraMensagem(Resource.String.com_pelnedex_crm_alteracao_senha, Resource.String.Login_Busca_informe_at_um_campo, DCMessagePosition.CENTER);
                return;
            }

            var dbpath = await DCUtils.SetupBanco();
            CRM.DAO.Contexto.LimparContextoAtual();
            CRM.Regras.Application.IniciaContextoComumSmart(ContextoUtil.Instance, Path.Combine(FileSystem.Current.LocalStorage.Path, "database.db"), Cultura, null);
            // Set after IniciaContextoComumSmart so the repository takes its ids from the context
            // that call just initialised.
            global::com.pelnedex.crm.arquitetura.repository.arquitetura.ArquiteturaRepository.Instance.NextIdSmart = CRM.DAO.Contexto.NextIDSmart;
            contexto = new MobileContext(dbpath, Cultura);
            contexto.ResetContext();
            iarquiteturaRepository = ArquiteturaRepository.Instance;
            
            CRM_Mobile.Domain.Contexto.AssignNewInstance();

            var sql = Login_ExecutarSQL_ovTXT_ConsultaSQL.Text;
            try
            {
                // Text without "UPDATE" in any letter case makes the handler return silently,
                // leaving the result box unchanged.
                if (sql.ToUpper().IndexOf("UPDATE") == -1)
                    return;

                // Statements are split on ';' and run one at a time, each adding its own count
                // line. For "update a set x=1; update b set y=2", the result has two lines of the
                // form "N registros afetados.".
                var updates = sql.Split(';');
                var result = "";
                if (updates.Count() > 1)
                {
                    foreach (var sqlUpdate in sql.Split(';'))
                    {
                        var r = iarquiteturaRepository.ExecuteSql(sqlUpdate);
                        result += $"{r.ToString()} registros afetados.\n";
                    }
                }
                else
                {
                    var r = iarquiteturaRepository.ExecuteSql(sql);
                    result = $"{r.ToString()} registros afetados.";
                }
                
                Login_ExecutarSQL_ovTXT_ResultadoSQL.Text = result;

                // Runs only after a successful update, so parameters, menu permissions and
                // property tags are reloaded from the changed data.
                DCParametro.atualizarParametros();
                DCItemMenuPocket.atualizarPermissao();
                DCProperties.getInstance().ClearPropertiesTag();
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(Resource.String.com_pelnedex_crm_alteracao_senha, ex.Message, DCMessagePosition.CENTER);
            }
        }

        private async void Login_ExecutarSQL_ovBTN_ExecutarSQL_Click(object sender, EventArgs e)
        {
            var Login_ExecutarSQL_ovTXT_ConsultaSQL = FindViewById<EditText>(Resource.Id.Login_ExecutarSQL_ovTXT_ConsultaSQL);
            var Login_ExecutarSQL_ovTXT_ResultadoSQL = FindViewById<EditText>(Resource.Id.Login_ExecutarSQL_ovTXT_ResultadoSQL);
            
            Login_ExecutarSQL_ovTXT_ConsultaSQL.ClearFocus();
            Login_ExecutarSQL_ovTXT_ResultadoSQL.ClearFocus();

            (sender as Button).RequestFocus();

            if (String.IsNullOrEmpty(Login_ExecutarSQL_ovTXT_ConsultaSQL.Text))
            {
                DCUtils.MostraMensagem(Resource.String.com_pelnedex_crm_alteracao_senha, Resource.String.Login_Busca_informe_at_um_campo, DCMessagePosition.CENTER);
                return;
            }

            var dbpath = await DCUtils.SetupBanco();

            contexto = new MobileContext(dbpath, Cultura);
            contexto.ResetContext();
            CRM.DAO.Contexto.LimparContextoAtual();
            CRM.Regras.Application.IniciaContextoComumSmart(ContextoUtil.Instance, Path.Combine(FileSystem.Current.LocalStorage.Path, "database.db"), Cultura, null);
            global::com.pelnedex.crm.arquitetura.repository.arquitetura.ArquiteturaRepository.Instance.NextIdSmart = CRM.DAO.Contexto.NextIDSmart;
            CRM_Mobile.Domain.Contexto.AssignNewInstance();
            iarquiteturaRepository = ArquiteturaRepository.Instance;

            var sql = Login_ExecutarSQL_ovTXT_ConsultaSQL.Text;
            try
            {
                var sb = new System.Text.StringBuilder();
                var colunas = new List<string>();
                var linhaResult = new List<string>();
                // The table name comes from the query text and selects the row type. If no class
                // matches, MakeGenericMethod receives null and the exception is caught below.
                var tabela = RetornaTabela(sql);
                Type tipo = RetornaTipo(tabela);
                // SelectSql is generic, so it is looked up and closed over the resolved type at
                // runtime. It is called with the raw SQL, an empty argument array and null.
                dynamic result = typeof(IArquiteturaRepository).GetMethod("SelectSql").MakeGenericMethod(tipo).Invoke(iarquiteturaRepository, new object[] { sql, new object[] { }, null });
                foreach (var linha in result)
                {
                    // Public and non-public instance fields are read, which includes the compiler
                    // backing fields of auto-properties.
                    var propriedades = linha.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                    for (int i = 0; i < propriedades.Length; i++)
                    {
                        var prop = propriedades[i];
                        // Turns a backing field name such as "<Nome>k__BackingField" into "Nome";
                        // plain field names pass through unchanged.
                        var nome = prop.Name != null ? prop.Name.Replace("k__BackingField", string.Empty).Replace("<", string.Empty).Replace(">", string.Empty) : null;
                        var val = prop.GetValue(linha);
                        string texto = string.Format("{0} = {1} | ", nome, val);
                        linhaResult.Add(texto);
                    }
                    // Each row's "name = value |" pairs are joined with spaces, and rows are
                    // appended one after another.
                    sb.Append(String.Join(" ", linhaResult));
                    linhaResult = new List<string>();
                }
                Login_ExecutarSQL_ovTXT_ResultadoSQL.Text = sb.ToString();
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(Resource.String.com_pelnedex_crm_alteracao_senha, ex.Message, DCMessagePosition.CENTER);
            }
        }

        /// <summary>
        /// Tries the name as a type name first, then searches the CRM_Mobile.Domain assembly for a
        /// class whose namespace starts with com.pelnedex.crm.domain and ends, lowercased, with "."
        /// plus the name. For "cliente" it would match a class in a namespace ending ".Cliente". It
        /// returns the first match, or null if there is none.
        /// </summary>
        private Type RetornaTipo(string tipo)
        {
            var classetipo = Type.GetType(tipo);
            if (classetipo != null) {
                return classetipo;
            }
            return Assembly.Load("CRM_Mobile.Domain").GetTypes().Where(t2 => 
                t2.IsClass &&
                t2.Namespace.StartsWith("com.pelnedex.crm.domain") &&
                t2.Namespace.ToLower().EndsWith("." + tipo)).FirstOrDefault();
        }

        /// <summary>
        /// Lowercases the query, splits it on single spaces and returns the token right after the
        /// first "from". For "select * from Cliente where id = 1" it returns "cliente". It returns
        /// null if there is no "from" or nothing follows it.
        /// </summary>
        private string RetornaTabela(string sql)
        {
            int i = 0;
            bool next = false;
            var querysplit = sql.ToLower().Split(' ');
            foreach (var item in querysplit)
            {
                if (next)
                {
                    return querysplit[i];
                }
                if(item == "from")
                {
                    next = true;
                }
                i++;
            }
            return null;
        }
    }
}
