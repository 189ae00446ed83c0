using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.usuario;

namespace com.pelnedex.crm.adapters.usuario
{
    [Obsolete]
    public class UsuarioAdapter : BaseAdapter<Usuario>
    {
        Activity context;

        public List<Usuario> items { get; set; }
        public string listUsuario { get; set; }
        public Dictionary<int, bool> checkedItems { set; get; }

        private List<UsuarioViewHolder> fields = new List<UsuarioViewHolder>();

        public UsuarioAdapter(Activity context, List<Usuario> items)
        {
            this.context = context;
            this.items = items;
        }

        public override Usuario this[int position]
        {
            get
            {
                return items[position];
            }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return items[position].idUsuario;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];
            convertView = context.LayoutInflater.Inflate(Resource.Layout.usuarioitemlistview, null);

            TextView nomeUsuario = convertView.FindViewById<TextView>(Resource.Id.uilNome);
            CheckBox check = convertView.FindViewById<CheckBox>(Resource.Id.uilCheck);

            nomeUsuario.Text = item.nome;

            return convertView;
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            //Pega o ID
            int _id = (int)id;

            if (_id == 0) //Todos
            {
                //Adiciona ao checkedItems.
                var check = !checkedItems[0];

                //Retorna a quantidade dos itens no checkedItems.
                var countChecked = 1;
                foreach (var item in items)
                {
                    if (countChecked <= 100)
                        checkedItems[(int)item.idUsuario] = check;

                    ++countChecked;
                }

                //Retorna a quantidade de View na colection fields.
                var countfields = 1;
                foreach (var field in fields)
                {   
                    if (countfields <= 100)
                        field.CheckBox.Checked = check;

                    ++countfields;
                }
            }
            else
            {
                //Pega o checked
                checkedItems[_id] = !checkedItems[_id];
                view.FindViewById<CheckBox>(Resource.Id.uilCheck).Checked = checkedItems[_id];
            }

            //Seta os id's
            SetIDs();
        }

        public void SetIDs()
        {
            //Seta os ids dos itens para finalidades de busca.
            List<int> listID = new List<int>();

            //Tem que pegar todos os que estao marcados como true no CheckedItems
            foreach (var item in checkedItems)
            {
                if (item.Value == true)
                {
                    listID.Add(item.Key);
                }
            }

            listUsuario = string.Join(",", listID);
        }
    }

    public class UsuarioViewHolder : Java.Lang.Object
    {
        public TextView TextView { get; set; }
        public CheckBox CheckBox { get; set; }
    }
}
