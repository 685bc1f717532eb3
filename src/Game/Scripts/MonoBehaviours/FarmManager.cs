/*
 * Runs the farm's shop mode. OnShopClick toggles it open or closed behind a fade, blocking input
 * until the fade's end callback; while it is open the shop button shows BearSprite, SceneHolder
 * hides the character, basket and start button, and each FarmItem shows its icon and refreshes its
 * line renderer. SetItem applies a shop choice to the matching FarmItem, closes the shop and plays
 * particles at that item's points.
 */
namespace Game.Scripts.MonoBehaviours
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using Sprite = UnityEngine.Sprite;

    public class FarmManager : MonoBehaviour
    {
        public Transform ParticlePrefab;
        public SceneHolder SceneHolder;
        public ShopManager ShopManager;
        public System.Collections.Generic.List<FarmItem> FarmItems;

        public SpriteRenderer ShopButtonSpriteRenderer;
        public Sprite ShopSprite;
        public Sprite BearSprite;

        
        /// <summary>
        /// Changed only by OnShopClick; OnCoinsClick reads it to choose between opening the shop
        /// and switching its content.
        /// </summary>
        private bool _isOpen;

        
        private void Start()
        {
            foreach (FarmItem item in FarmItems)
            {
                item.Start();
            }
        }

        
        public void SetItem(FarmItemType type, int index)
        {
            if (GeneralSettings.IsBlockInput)
            {
                return;
            }
            
            // Only the first item of a type is changed; an unknown type does nothing.
            FarmItem farmItem = FarmItems.FirstOrDefault(x => x.Type == type);
            if (farmItem == null)
            {
                return;
            }

            farmItem.SetItem(index);
            ShopManager.Close();
            StartCoroutine(ShowParticles(farmItem.ParticlesPositions));
        }

        /// <summary>
        /// Particles appear one second later at z -8, each destroyed after three seconds, with one
        /// sound for the whole batch.
        /// </summary>
        private IEnumerator ShowParticles(Transform[] transforms)
        {
            yield return new WaitForSeconds(1f);
            GameManager.Instance.PlayFarmSound("MagicShort");
            foreach (var transform in transforms)
            {
                Vector3 position = transform.position;
                position.z = -8;
                Transform particle = Instantiate(ParticlePrefab, position, ParticlePrefab.rotation);
                Destroy(particle.gameObject, 3f);
            }
        }

        public void OnShopClick()
        {
            if (GeneralSettings.IsBlockInput)
            {
                return;
            }
            
            // Released by the end callback of the fade that Open/HideStoreMode starts, so clicks
            // during the fade are ignored.
            GameManager.BlockInput();
           
            if (_isOpen)
            {
                print("Tovar Closed");
                _isOpen = false;
                HideStoreMode();
            }
            else
            {
              
                print("Tovar Open");
                _isOpen = true;
                OpenStoreMode();
            }
        }
        public void OnCoinsClick()
        {
            ShopManager.CloseBuyCoinsScreen();
            
            if(!_isOpen)
            {
                print("BuyCoint");
                StartCoroutine(ShopManager._OpenWithDelay(1f,0));
            }
            else
            {
                print("bbbbb");
                ShopManager.ChangeContent(0);
            }
           
        }
        /// <summary>
        /// The sprite swap and icon work happen in the fade's first callback.
        /// </summary>
        public void OpenStoreMode()
        {
           print("IOIOI");
            StartCoroutine(SceneHolder.Fade.BeginFade(() =>
            {
                ShopButtonSpriteRenderer.sprite = BearSprite;
                SceneHolder.OnShopButtonClick();
                foreach (var item in FarmItems)
                {
                    StartCoroutine(item.UpdateLineRenderer());
                    item.ShowIcon();
                }

            }, GameManager.UnblockInput));
        }

        /// <summary>
        /// Mirrors OpenStoreMode without the line renderer refresh; it leaves _isOpen unchanged.
        /// </summary>
        public void HideStoreMode()
        {
            StartCoroutine(SceneHolder.Fade.BeginFade(() =>
            {
                ShopButtonSpriteRenderer.sprite = ShopSprite;
                SceneHolder.OnCloseShop();
                foreach (var item in FarmItems)
                {
                    item.HideIcon();
                }
            }, GameManager.UnblockInput));
        }
    }
}
