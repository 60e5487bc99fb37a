/*
 * Base for quest steps the player works through. Enabling subscribes to locale changes, runs the
 * OnEnabled hook, and clears progress through ResetData unless the node was just loaded;
 * completion through PublishOnProcess marks it done. Objective text comes from a localized string,
 * formatted with the node's arguments unless marked custom. The done flag is saved and loaded in
 * slot 0 of this level's register.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Quests.Data;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;
using UnityEngine;

namespace ElleLia.Core.Quests.Logic
{
    [Serializable]
    public abstract class QuestNode : Data.Node, IQuestNode
    {
        [SerializeField]
        protected QuestType _type;

        [SerializeField]
        protected QuestActivation _activationType = QuestActivation.PreviousStep;
        
        [SerializeField]
        protected UnityEngine.Localization.LocalizedString _localization;

        [SerializeField]
        protected bool _isCustomLocalization;

        protected bool _isDone;
        /// <summary>
        /// Set by OnLoad so the next Enable keeps loaded progress instead of calling ResetData;
        /// cleared by that Enable or by OnAfterQuestLoaded, whichever comes first.
        /// </summary>
        protected bool _isLoaded;

        public QuestType Type => _type;
        public QuestActivation ActivationType => _activationType;
        public string Localization => _localization.GetLocalizedString();
        public bool IsCustomLocalization => _isCustomLocalization;
        public bool IsDone => _isDone;

        public override void Initialize(IObjectContainer p_playerContainer, QuestsVariablesController p_variablesController)
        {
            // Cleared before the base class runs OnInitialize, so re-initializing forgets
            // completion.
            _isDone = false;
            
            base.Initialize(p_playerContainer, p_variablesController);
        }

        public override void Enable(IObjectContainer p_playerContainer)
        {
            LocalizationManager.OnLocaleChanged += LocaleChangedHandler;
            
            OnEnabled(p_playerContainer);

            if (!_isLoaded)
            {
                ResetData();
            }

            _isLoaded = false;
        }

        public override void Disable(IObjectContainer p_playerContainer)
        {
            LocalizationManager.OnLocaleChanged -= LocaleChangedHandler;
            
            OnDisabled(p_playerContainer);
        }

        public override void PublishOnProcess()
        {
            // Set before listeners run, so a group or quest checking IsDone during the event sees
            // this node as done.
            _isDone = true;
            
            base.PublishOnProcess();
        }

        protected virtual void ResetData()
        {
        }

        public virtual string GetObjectiveText()
        {
            string text = _localization.GetLocalizedString();

            if (_isCustomLocalization)
            {
                return text;
            }

            // Fills placeholders from GetLocalizedArgs, e.g. "Collect {0}/{1}" with 2 and 5 gives
            // "Collect 2/5"; more placeholders than arguments make string.Format throw.
            return string.Format(text, GetLocalizedArgs());
        }

        protected virtual object[] GetLocalizedArgs()
        {
            return new object[0];
        }

        protected virtual void OnEnabled(IObjectContainer p_playerContainer)
        {
        }

        protected virtual void OnDisabled(IObjectContainer p_playerContainer)
        {
        }

        protected virtual void OnChangeLocale()
        {
        }

        private void LocaleChangedHandler(UnityEngine.Localization.Locale p_locale)
        {
            OnChangeLocale();
        }

        protected override string SaveRegisterGuid()
        {
            return "6d6a40fe-6b38-4c0d-a369-4a7fc157744d";
        }

        protected override void OnSave(ISaveRegisterController p_register)
        {
            p_register.SetValue<bool>(0, _isDone);
        }

        protected override void OnLoad(ILoadRegisterController p_register)
        {
            _isDone = p_register.GetValue<bool>(0);
            _isLoaded = true;
        }

        public override void OnAfterQuestLoaded()
        {
            _isLoaded = false;
        }
    }
}
