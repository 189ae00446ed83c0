using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace com.pelnedex.crm.utils.componentes
{
    /// <summary>
    /// A time picked with two wheels (hours and minutes) between the limits given, starting at the
    /// values given. Each turn of a wheel is told to the listener (the screen writes the time as
    /// it goes); OK runs evento and the clear button eventoLimpar.
    /// </summary>
    public class NumberPickerDialog : DialogFragment
    {
        /// <summary>The screen the picker serves.</summary>
        public enum DCViewUtilizacao
        {
            SERVICOATENDIMENTO
        }

        private readonly Context _context;
        private readonly string _titulo;
        private readonly int _minHora, _maxHora, _minMinuto, _maxMinuto, _hora, _minuto;
        private readonly EventHandler<DialogClickEventArgs> _evento;
        private readonly EventHandler<DialogClickEventArgs> _eventoLimpar;
        private readonly NumberPicker.IOnValueChangeListener _listener;
        public DCViewUtilizacao Utilizacao { get; }

        public NumberPickerDialog(Context context, string titulo, int minHora, int maxHora, int minMinuto, int maxMinuto, int hora, int minuto,
            EventHandler<DialogClickEventArgs> evento, EventHandler<DialogClickEventArgs> eventoLimpar, NumberPicker.IOnValueChangeListener listener, DCViewUtilizacao utilizacao)
        {
            _context = context;
            _titulo = titulo;
            _minHora = minHora;
            _maxHora = maxHora;
            _minMinuto = minMinuto;
            _maxMinuto = maxMinuto;
            _hora = hora;
            _minuto = minuto;
            _evento = evento;
            _eventoLimpar = eventoLimpar;
            _listener = listener;
            Utilizacao = utilizacao;
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            var layout = new LinearLayout(_context) { Orientation = Orientation.Horizontal };
            layout.AddView(Roda(Resource.Id.NumberPickerHora, _minHora, _maxHora, _hora));
            layout.AddView(Roda(Resource.Id.NumberPickerMinuto, _minMinuto, _maxMinuto, _minuto));

            return new AlertDialog.Builder(_context)
                .SetTitle(_titulo)
                .SetView(layout)
                .SetCancelable(false)
                .SetPositiveButton(_context.GetString(Resource.String.ok), _evento)
                .SetNegativeButton(_context.GetString(Resource.String.limpar), _eventoLimpar)
                .Create();
        }

        private NumberPicker Roda(int id, int minimo, int maximo, int valor)
        {
            var roda = new NumberPicker(_context) { Id = id, MinValue = minimo, MaxValue = maximo, WrapSelectorWheel = true };
            roda.Value = Math.Max(minimo, Math.Min(maximo, valor));
            roda.ValueChanged += (s, e) => _listener?.OnValueChange(roda, e.OldVal, e.NewVal);
            return roda;
        }
    }
}
