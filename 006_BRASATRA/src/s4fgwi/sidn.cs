using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Forms;
using BRASATRA.Focus.GUI.WinForms;
using s4fgi;
using s4un;
using s4ut;

namespace s4fgwi
{
    /// <summary>
    /// Represents a user control that displays and allows editing the default properties for an
    /// <see cref="hxwu"/>.
    /// </summary>
    public partial class sidn : UserControl, hxww, hxwu
    {
        /// <summary>
        /// The quantity key passed to the unit manager for every length field.
        /// </summary>
        private const string LengthQuantity = "Length";

        private readonly IObservable<bool> _angleHover;
        private readonly IObservable<bool> _backDHover;
        private readonly IObservable<bool> _backZHover;
        private readonly IObservable<bool> _frontDHover;
        private readonly IObservable<bool> _frontZHover;
        private readonly IObservable<bool> _lengthHover;
        private readonly lhyh _unitSystemManager;

        private readonly IDictionary<hxwt, string> _earHeightTexts = new Dictionary<hxwt, string>
        {
            { hxwt.Seated, GuiStrings.vvol },
            { hxwt.Standing, GuiStrings.vvoq },
            { hxwt.None, GuiStrings.vvnh },
        };

        /// <summary>
        /// Constructs a new instance of the <see cref="sidn"/>.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="unitSystemManager"/> is null.
        /// </exception>
        public sidn(lhyh unitSystemManager)
        {
            if (unitSystemManager == null)
                throw new ArgumentNullException("unitSystemManager");

            _unitSystemManager = unitSystemManager;
            InitializeComponent();

            // This must run after InitializeComponent, because the designer sets its own unit
            // manager and quantity on each box. These calls replace them with the injected
            // manager.
            ApplyUnits(_textBoxFrontD, LengthQuantity);
            ApplyUnits(_textBoxFrontZ, LengthQuantity);
            ApplyUnits(_textBoxBackD, LengthQuantity);
            ApplyUnits(_textBoxBackZ, LengthQuantity);
            ApplyUnits(_textBoxLength, LengthQuantity);
            // Sets the labels once now, because hbpy only fires on later unit changes.
            UpdateUnitLabels();

            // The dictionary indexer throws KeyNotFoundException for any hxwt value that has no
            // entry in _earHeightTexts. Every enum member therefore needs a text. The combo lists
            // the items in enum value order.
            foreach (var earHeight in Enum.GetValues(typeof(hxwt)).Cast<hxwt>())
            {
                _comboBoxEarHeight.Items.Add(_earHeightTexts[earHeight]);
            }

            // The handler is removed in DisposeChildControls, so the manager stops calling into
            // this view once it is disposed.
            _unitSystemManager.hbpy += UpdateUnitLabels;
            sidf.vmfq(_textBoxLabel, OnLabelTextChanged);
            sidf.vmfr(_textBoxLabel, OnLabelTextEditCompleted);
            _textBoxFrontD.pxsk += OnFrontDChanged;
            _textBoxFrontZ.pxsk += OnFrontZChanged;
            _textBoxBackD.pxsk += OnBackDChanged;
            _textBoxBackZ.pxsk += OnBackZChanged;
            _textBoxLength.pxsk += OnLengthChanged;
            _textBoxAngle.lcux += OnAngleChanged;
            _comboBoxEarHeight.SelectedIndexChanged += OnEarHeightChanged;

            // These streams are built after InitializeComponent because they bind to events of the
            // created text boxes. Each subscription attaches its own event handlers.
            _frontDHover = CreateMouseHoverObservable(_textBoxFrontD);
            _frontZHover = CreateMouseHoverObservable(_textBoxFrontZ);
            _backDHover = CreateMouseHoverObservable(_textBoxBackD);
            _backZHover = CreateMouseHoverObservable(_textBoxBackZ);
            _lengthHover = CreateMouseHoverObservable(_textBoxLength);
            _angleHover = CreateMouseHoverObservable(_textBoxAngle);
        }

        /// <inheritdoc/>
        public void lbfi(string text)
        {
            // Make sure name text is set and that the field's label is updated accordingly.
            _textBoxLabel.Text = text ?? string.Empty;
            // GuiStrings.vvnf must hold a {0} placeholder for the label text.
            _groupBoxBorder.Text = string.Format(GuiStrings.vvnf, text);
        }

        /// <inheritdoc/>
        public void lbfo(string text)
        {
            _labelFront.Text = text;
        }

        /// <inheritdoc/>
        public void lbfp(string text)
        {
            _labelBack.Text = text;
        }

        /// <inheritdoc/>
        public void lbfj(double d)
        {
            _textBoxFrontD.schr = d;
        }

        /// <inheritdoc/>
        public void lbfk(double z)
        {
            _textBoxFrontZ.schr = z;
        }

        /// <inheritdoc/>
        public void lbfl(double d)
        {
            _textBoxBackD.schr = d;
        }

        /// <inheritdoc/>
        public void lbfm(double z)
        {
            _textBoxBackZ.schr = z;
        }

        /// <inheritdoc/>
        public void lbfn(hxwt earHeight)
        {
            // Setting SelectedItem to a different item raises SelectedIndexChanged, so
            // OnEarHeightChanged reports the value back through groz. A value with no entry in
            // _earHeightTexts throws KeyNotFoundException.
            _comboBoxEarHeight.SelectedItem = _earHeightTexts[earHeight];
        }

        /// <inheritdoc/>
        public void bxus(double length)
        {
            _textBoxLength.schr = length;
        }

        /// <inheritdoc/>
        public IObservable<bool> anbc
        {
            get { return _frontDHover; }
        }

        /// <inheritdoc/>
        public IObservable<bool> anbd
        {
            get { return _frontZHover; }
        }

        /// <inheritdoc/>
        public IObservable<bool> anbe
        {
            get { return _backDHover; }
        }

        /// <inheritdoc/>
        public IObservable<bool> anbf
        {
            get { return _backZHover; }
        }

        /// <inheritdoc/>
        public IObservable<bool> anbg
        {
            get { return _lengthHover; }
        }

        /// <inheritdoc/>
        public IObservable<bool> anbh
        {
            get { return _angleHover; }
        }

        /// <inheritdoc/>
        public void bxut(double radians)
        {
            // Angle is stored in radians internally but presented in degrees in the GUI.
            _textBoxAngle.Text = string.Format(SpinTextBoxNotationFormat, radians * 180 / Math.PI);
        }

        /// <inheritdoc/>
        public void lbfq()
        {
            _selectionIndicator.Visible = true;
        }

        /// <inheritdoc/>
        public void lbfr()
        {
            _selectionIndicator.Visible = false;
        }

        /// <inheritdoc/>
        public void lbfs()
        {
            _buttonRemoveArea.Visible = true;
        }

        /// <inheritdoc/>
        public void lbft()
        {
            _buttonRemoveArea.Visible = false;
        }

        /// <inheritdoc/>
        public event Action<double> grpc;

        /// <inheritdoc/>
        public event Action<double> grpd;

        /// <inheritdoc/>
        public event Action<double> grpe;

        /// <inheritdoc/>
        public event Action<double> grpf;

        /// <inheritdoc/>
        public event Action<double> oxqq;

        /// <inheritdoc/>
        public event Action<double> oxqp;

        /// <inheritdoc/>
        public event Action<hxwt> groz;

        /// <inheritdoc/>
        public event Action<string> grpa;

        /// <inheritdoc/>
        public event Action grpb;

        #region Event implementations

        private void OnRemoveButtonClick(object sender, EventArgs e)
        {
            sucz.oglk(grpb);
        }

        #endregion // Event implementations

        /// <summary>
        /// Shows the angle with two decimal places.
        /// </summary>
        private const string SpinTextBoxNotationFormat = "{0:F2}";

        /// <summary>
        /// Updates the labels of the distance, height and length fields with the abbreviation of the
        /// length unit the user wishes to use.
        /// </summary>
        private void UpdateUnitLabels()
        {
            _labelD.Text = string.Format(GuiStrings.vvni, _unitSystemManager.nrvy(LengthQuantity));
            _labelZ.Text = string.Format(GuiStrings.vvpb, _unitSystemManager.nrvy(LengthQuantity));
            _labelLength.Text = string.Format(GuiStrings.vvnx, _unitSystemManager.nrvy(LengthQuantity));
        }

        /// <summary>
        /// Removes itself as event listener and close down the child UI controls owned by this view.
        /// </summary>
        private void DisposeChildControls()
        {
            // Unsubscribes first, so a unit change during teardown cannot update labels on
            // disposed controls.
            _unitSystemManager.hbpy -= UpdateUnitLabels;

            _textBoxFrontD.Dispose();
            _textBoxFrontZ.Dispose();
            _textBoxLength.Dispose();
            _textBoxBackD.Dispose();
            _textBoxBackZ.Dispose();
        }

        /// <summary>
        /// Gets the ear height value where the specified <paramref name="localizedString"/> matches the
        /// localized text for it.
        /// </summary>
        /// <exception cref="InvalidOperationException">No ear height found for the specified text.</exception>
        private hxwt FindEarHeight(string localizedString)
        {
            // First throws InvalidOperationException when no ear height has this text, including
            // when the text is null because nothing is selected. If two ear heights share the same
            // localized text, the first key found wins, so each text must stay unique for the
            // reverse lookup to work.
            return _earHeightTexts.Keys.First(earHeight => _earHeightTexts[earHeight] == localizedString);
        }

        /// <summary>
        /// Gets a stream of values indicating whether the mouse is hovering above the specified
        /// <paramref name="control"/>.
        /// </summary>
        private static IObservable<bool> CreateMouseHoverObservable(IDisposable control)
        {
            // Map into singletons indicating whether the mouse hovers on the control or not.
            var enterStream = Observable.FromEventPattern<EventArgs>(control, "MouseEnter").Select(e => true);
            var leaveStream = Observable.FromEventPattern<EventArgs>(control, "MouseLeave").Select(e => false);
            var lostFocusStream = Observable.FromEventPattern<EventArgs>(control, "LostFocus").Select(e => false);
            var gotFocusStream = Observable.FromEventPattern<EventArgs>(control, "GotFocus").Select(e => true);

            // Merge into single stream and return it;
            return enterStream.Merge(leaveStream).Merge(lostFocusStream).Merge(gotFocusStream);
        }

        private void ApplyUnits(s4gwe.svfv textBox, string quantity)
        {
            textBox.schr = _unitSystemManager;
            textBox.schr = quantity;
        }

        #region Event handling

        private void OnFrontDChanged()
        {
            sucz.oglk(grpc, _textBoxFrontD.schr);
        }

        private void OnFrontZChanged()
        {
            sucz.oglk(grpd, _textBoxFrontZ.schr);
        }

        private void OnBackDChanged()
        {
            sucz.oglk(grpe, _textBoxBackD.schr);
        }

        private void OnBackZChanged()
        {
            sucz.oglk(grpf, _textBoxBackZ.schr);
        }

        private void OnLengthChanged()
        {
            sucz.oglk(oxqq, _textBoxLength.schr);
        }

        private void OnAngleChanged(object sender, EventArgs e)
        {
            // Converts the degrees shown in the box back to radians before raising the event,
            // mirroring bxut. For example, 90 becomes π/2, about 1.5708.
            var radians = _textBoxAngle.wlol * Math.PI / 180;
            sucz.oglk(oxqp, radians);
        }

        private void OnEarHeightChanged(object sender, EventArgs e)
        {
            // The items are the localized strings added in the constructor, so this cast holds
            // while only strings are added.
            var selectedEarHeight = FindEarHeight((string)_comboBoxEarHeight.SelectedItem);
            sucz.oglk(groz, selectedEarHeight);
        }

        /// <summary>
        /// Both text change and edit completion raise grpa, so listeners can receive the same text
        /// twice.
        /// </summary>
        private void OnLabelTextChanged(string text)
        {
            sucz.oglk(grpa, text);
        }

        private void OnLabelTextEditCompleted(string text)
        {
            sucz.oglk(grpa, text);
        }

        #endregion // Event handling
    }
}
