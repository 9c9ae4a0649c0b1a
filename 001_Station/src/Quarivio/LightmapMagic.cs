/*
 * Switches and cross-fades a scene's baked lighting between named entries of the configurations
 * array: lightmaps, light probe coefficients, reflection probe cubemaps, skybox material, and
 * which lights and objects are enabled. OnEnable applies the first entry through SwitchConfig,
 * which copies the stored assets straight into LightmapSettings, RenderSettings and the scene
 * objects. BlendConfigs, called once per frame by the FadeFromTo coroutine, mixes two
 * configurations pixel by pixel into scratch textures, cubemaps and a skybox material held in _ld,
 * _rp and _sky, and reuses them from call to call. PatchRendererWithConfig also writes into _ld,
 * copying single renderers' lightmap regions from a configuration into the live lightmaps.
 * SwitchConfig drops all scratch data, so a switch after a blend or patch starts fresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Quarivio {
	/// <summary>
	/// Makes OnEnable and Update run in the editor too, so enabling the component outside play mode
	/// already applies the first configuration.
	/// </summary>
	[ExecuteInEditMode]
	public class LightmapMagic : MonoBehaviour {

		/// <summary>
		/// Written to State: Normal by SwitchConfig, Blended by BlendConfigs, Patched by
		/// PatchRendererWithConfig; nothing in this class reads it back.
		/// </summary>
		public enum LightmapState
		{
			Normal,
			Blended,
			Patched
		}
		
		// MEMBERS
		
		public LightmapConfig[] configurations = new LightmapConfig[0];

		/// <summary>
		/// Inspector toggle polled by Update; the next Update clears it and logs once.
		/// </summary>
		public bool setStates;
		public LightmapState State;
		// internal use
		private LightmapData[] _ld;
		/// <summary>
		/// Scratch results kept between calls so each frame overwrites the same objects instead of
		/// allocating new ones: _ld holds blended or patched lightmap data, _rp one blended cubemap
		/// per reflection probe, _sky a copy of the first configuration's skybox material.
		/// </summary>
		private Cubemap[] _rp;
		private Material _sky;
		
		// METHODS
		void Update()
		{
			// Acts as a one-shot button: the flag is reset on the frame after it is set.
			if (setStates)
			{
				setStates = false;
				print("done");
			}
		}
		
		// called on enable
		private void OnEnable() {
			// An empty array applies nothing; otherwise the entry is looked up by name, and since
			// FindConfigurationIndex returns the first match, a duplicate name still resolves to
			// index 0.
			if (configurations.Length>0) {
				SwitchConfig(configurations[0].name);
			}
		}

		// fade between the two lightmaps
		public void FadeFromTo(string configName1, string configName2, float duration, bool switchLights = true, bool blendReflectionProbes=true, bool blendSkyboxes=true, bool blendLightprobes = true, bool blendLightmaps=true) {
			// The coroutine belongs to this component, so it stops if the GameObject is
			// deactivated or the component destroyed; calling again mid-fade starts a second
			// coroutine alongside the first.
			StartCoroutine(FadeFromToCoRoutine(configName1, configName2, duration, switchLights,blendReflectionProbes,blendSkyboxes,blendLightprobes,blendLightmaps));
		}
		// blend between two configurations
		public void BlendConfigs(string configName1, string configName2, float alpha, bool switchLights = true, bool blendReflectionProbes=true, bool blendSkyboxes=true, bool blendLightprobes = true, bool blendLightmaps=true) {
			// An unknown name gives -1, which the index overload treats as a no-op apart from
			// setting State.
			int idx1 = FindConfigurationIndex(configName1);
			int idx2 = FindConfigurationIndex(configName2);
			
			BlendConfigs(idx1, idx2, alpha, switchLights,blendReflectionProbes,blendSkyboxes,blendLightprobes,blendLightmaps);
		}
		public void BlendConfigs(int configIdx1, int configIdx2, float alpha, bool switchLights=true, bool blendReflectionProbes=true, bool blendSkyboxes=true, bool blendLightprobes=true, bool blendLightmaps=true)
		{
			// State is set before the index check, so even an invalid pair leaves it as Blended.
			State = LightmapState.Blended;
			
			int idx1 = configIdx1;
			int idx2 = configIdx2;
			if (idx1 == -1 || idx2 == -1) return;
			
			LightmapConfig config1 = configurations[idx1];
			LightmapConfig config2 = configurations[idx2];
		
			// Discrete settings cannot be mixed, so they snap to the nearer side: above 0.5 the
			// second configuration's lights, objects and unblended assets apply, at 0.5 or below
			// the first's. For example, at alpha 0.6 config2's light set is active while the
			// lightmaps still carry 40% of config1.
			if (alpha>0.5f) {
			
				// switch lights
				if (switchLights) SwitchOffLights(idx2);
				// The off list runs before the on list, so a light listed in both ends up enabled.
				if (switchLights) SwitchOnLights(idx2);
				
				// Same order for objects: one listed in both objectsToDisable and objectsToEnable
				// stays enabled.
				DisableRenderers(idx2);
				EnableRenderers(idx2);
				
				// Each asset kind that is not being blended is switched outright to the nearer
				// configuration instead.
				if (!blendReflectionProbes) SwitchReflectionProbes(idx2);
				if (!blendLightmaps) SwitchLightmaps(idx2);
				if (!blendLightprobes) SwitchLightprobes(idx2);
				if (!blendSkyboxes) RenderSettings.skybox = config2.skybox;
				
			} else {
				
				if (switchLights) SwitchOffLights(idx1);
				if (switchLights) SwitchOnLights(idx1);
				
				DisableRenderers(idx1);
				EnableRenderers(idx1);
				
				if (!blendReflectionProbes) SwitchReflectionProbes(idx1);
				if (!blendLightmaps) SwitchLightmaps(idx1);
				if (!blendLightprobes) SwitchLightprobes(idx1);
				if (!blendSkyboxes) RenderSettings.skybox = config1.skybox;

			}
			
			// Blending runs after the switches; BlendLightmaps, BlendLightProbes and BlendSkyboxes
			// return at once when both indices are equal.
			if (blendLightmaps) BlendLightmaps(idx1, idx2, alpha);
			if (blendLightprobes) BlendLightProbes(idx1, idx2, alpha);
			if (blendSkyboxes) BlendSkyboxes(idx1, idx2, alpha);
			if (blendReflectionProbes) BlendReflectionProbes(idx1, idx2, alpha);
		}
		
		/**
		 * Switch config (lightmaps and lightprobes and lights and reflectionprobes)
		 */
		public void SwitchConfig(string configName)
		{
			// free swap data
			bool destroyed = false;
			// Scratch copies made by earlier blends or patches may become unreferenced once these
			// fields are cleared, so UnloadUnusedAssets runs, but only when at least one field was
			// set.
			if (_ld!=null) destroyed = true;
			if (_rp!=null) destroyed = true;
			if (_sky!=null) destroyed = true;
			
			_ld = null;
			_rp = null;
			_sky = null;
			
			if (destroyed) Resources.UnloadUnusedAssets();
			
			State = LightmapState.Normal;
			// An unknown name still resets State to Normal but changes nothing in the scene.
			int idx = FindConfigurationIndex(configName);
			if (idx!=-1) {
				LightmapConfig config = configurations[idx];

				SwitchOffLights(idx);
				SwitchOnLights(idx);
				
				DisableRenderers(idx);
				EnableRenderers(idx);
				
				SwitchLightmaps(idx);
				SwitchLightprobes(idx);
				SwitchReflectionProbes(idx);
				RenderSettings.skybox = config.skybox;
				
				// Runs after SwitchLightmaps has replaced the lightmap array, so each listed
				// renderer's restored lightmapIndex points into the set this configuration just
				// installed.
				SwitchRenderers(idx);
				
			}
		}

		/// <summary>
		/// For each Renderer under rendererMaster, copies its baked region from the named
		/// configuration's lightmaps into the matching region of the live lightmap copies in _ld,
		/// then installs _ld. The source rectangle comes from the configuration's lightmapCoords
		/// entry for that renderer; the destination rectangle from the renderer's current
		/// lightmapIndex and lightmapScaleOffset.
		/// </summary>
		public void PatchRendererWithConfig(Renderer rendererMaster, string configName)
		{
						// override lightmap data
			int numLightmaps = LightmapSettings.lightmaps.Length;
			bool isNew = false;
			// _ld is rebuilt only when missing or when its length no longer matches the live
			// lightmap count; a rebuild discards whatever blended data it held.
			if (_ld==null)
            {
                _ld = new LightmapData[numLightmaps];
                isNew = true;
			} else {
				if (_ld.Length!=numLightmaps) {
					_ld = new LightmapData[numLightmaps];
					isNew = true;
				}
			}
			
			if (isNew)
			{
				// After a rebuild each slot receives full copies of the live lightmaps:
				// CopyTexture with a null destination instantiates the source. The direction map
				// is copied only where configuration 0 has a near lightmap at that slot.
				for(int i = 0; i < numLightmaps; i++)
			    {
			        if (_ld[i]==null) {

                        _ld[i] = new LightmapData();
                        _ld[i].lightmapColor = CopyTexture(LightmapSettings.lightmaps[i].lightmapColor,_ld[i].lightmapColor);
                                                
                        if (configurations[0].nearLightmaps.Length>i && configurations[0].nearLightmaps[i]!=null) _ld[i].lightmapDir = CopyTexture(LightmapSettings.lightmaps[i].lightmapDir,_ld[i].lightmapDir);

                    }
				}
			}

			State = LightmapState.Patched;
			// GetComponentsInChildren includes renderers on rendererMaster's own GameObject and
			// skips inactive children.
			Renderer[] rs = rendererMaster.GetComponentsInChildren<Renderer>();
			foreach (Renderer r in rs) {
				
				int lightmapIndex = r.lightmapIndex;
		    	Texture2D srcLightmap = null;
		        Texture2D srcLightmapDir = null;
				
				// Every value here is overwritten before use: the source values when a matching
				// entry is found (otherwise the renderer is skipped), the destination values
				// unconditionally further down.
				float scale_x_src = 0;
				float scale_y_src = 0;
				float offset_x_src = 1;
				float offset_y_src = 1;
				float scale_x_dst = 0;
				float scale_y_dst = 0;
				float offset_x_dst = 1;
				float offset_y_dst = 1;

				// get current source lightmap: could be optimized by caching
				
				int idx2 = FindConfigurationIndex(configName);
				// Scans every entry; if the renderer appears more than once, the last match
				// supplies the source, and its index chooses the far and near lightmap.
				for (int i=0;i<configurations[idx2].lightmapCoords.Length;i++) {
					
					if (configurations[idx2].lightmapCoords[i].renderer.Equals(r)) {
						int jj = configurations[idx2].lightmapCoords[i].index;

						srcLightmap = configurations[idx2].farLightmaps[jj];
						if (configurations[idx2].nearLightmaps.Length>jj) srcLightmapDir = configurations[idx2].nearLightmaps[jj];
						// Offset (z,w) and scale (x,y) are clamped to be non-negative before being
						// turned into pixels.
						if (configurations[idx2].lightmapCoords[i].UVs.z<0) offset_x_src = 0; else offset_x_src = configurations[idx2].lightmapCoords[i].UVs.z;
						if (configurations[idx2].lightmapCoords[i].UVs.w<0) offset_y_src = 0; else offset_y_src = configurations[idx2].lightmapCoords[i].UVs.w;
						if (configurations[idx2].lightmapCoords[i].UVs.x<0) scale_x_src = 0; else scale_x_src = configurations[idx2].lightmapCoords[i].UVs.x;
						if (configurations[idx2].lightmapCoords[i].UVs.y<0) scale_y_src = 0; else scale_y_src = configurations[idx2].lightmapCoords[i].UVs.y;
						
						// pixeling
						offset_x_src = Mathf.Floor(offset_x_src * srcLightmap.width);
						// Each UV fraction becomes a pixel count rounded down: with a
						// 1024-pixel-wide source, offset 0.25 and scale 0.5 give x = 256 and width
						// = 512.
						offset_y_src = Mathf.Floor(offset_y_src * srcLightmap.height);
						scale_x_src = Mathf.Floor(scale_x_src * srcLightmap.width);
						scale_y_src = Mathf.Floor(scale_y_src * srcLightmap.height);
						
					}
				}

				// early exit in case renderer is not found
				if (srcLightmap==null) {
					Debug.LogWarning("Renderer "+r.gameObject.name+" not found in configuration "+configName);
					// A renderer missing from the configuration is skipped; the remaining
					// renderers are still processed.
					continue;	
				}
				
				// get pixel lightmap destination coords
				
				if (r.lightmapScaleOffset.z<0) offset_x_dst = 0; else offset_x_dst = r.lightmapScaleOffset.z;
				// The destination is where the renderer samples now, in the live lightmap at its
				// current lightmapIndex, even if the configuration placed it elsewhere.
				if (r.lightmapScaleOffset.w<0) offset_y_dst = 0; else offset_y_dst = r.lightmapScaleOffset.w;
				if (r.lightmapScaleOffset.x<0) scale_x_dst = 0; else scale_x_dst = r.lightmapScaleOffset.x;
				if (r.lightmapScaleOffset.y<0) scale_y_dst = 0; else scale_y_dst = r.lightmapScaleOffset.y;
				// Pixel conversion uses the size of the _ld copy, which after a rebuild equals the
				// live lightmap's size.
				offset_x_dst = Mathf.Floor(offset_x_dst * _ld[lightmapIndex].lightmapColor.width);
				offset_y_dst = Mathf.Floor(offset_y_dst * _ld[lightmapIndex].lightmapColor.height);
				scale_x_dst = Mathf.Floor(scale_x_dst * _ld[lightmapIndex].lightmapColor.width);
				scale_y_dst = Mathf.FloorToInt(scale_y_dst * _ld[lightmapIndex].lightmapColor.height);
	
		        // copy lightmapcolor and lightmapdir textures to existing ones
		        _ld[lightmapIndex].lightmapColor = CopyTexture(srcLightmap, (int)offset_x_src, (int)offset_y_src, (int)scale_x_src, (int)scale_y_src, _ld[lightmapIndex].lightmapColor, (int)offset_x_dst, (int)offset_y_dst, (int)scale_x_dst, (int)scale_y_dst);
		        // The direction map reuses the color map's rectangles and is copied only when the
		        // configuration has a near lightmap at that index.
		        if (srcLightmapDir!=null) _ld[lightmapIndex].lightmapDir = CopyTexture(srcLightmapDir, (int)offset_x_src, (int)offset_y_src, (int)scale_x_src, (int)scale_y_src, _ld[lightmapIndex].lightmapDir, (int)offset_x_dst, (int)offset_y_dst, (int)scale_x_dst, (int)scale_y_dst);
		        // now actually update the lightmaps
		        LightmapSettings.lightmaps = _ld;
			}
		}
		/// <summary>
		/// Calls SwitchConfig immediately and returns null.
		/// </summary>
		public System.Collections.IEnumerable SwitchConfigAsync(string configName) {
			SwitchConfig(configName);
			return null;
		}
		
		
		/**
		 * Helper utilities
		 */
		public int FindConfigurationIndex(string configName) {
			// Linear scan with case-sensitive ordinal comparison; the first matching entry wins
			// and -1 means no match.
			for (int i=0;i<configurations.Length;i++) {
				if (configurations[i].name.Equals(configName)) {
					return  i;
				}
			}
			return -1;
		}
		
		/// <summary>
		/// These four helpers set enabled on each listed entry of the configuration; anything not
		/// listed keeps its current state.
		/// </summary>
		private void SwitchOnLights(int confIndex) {
			LightmapConfig config = configurations[confIndex];
			for (int i=0;i<config.lightsToPowerOn.Length;i++) {
				config.lightsToPowerOn[i].enabled = true;
			}
		}
		private void SwitchOffLights(int confIndex) {
			LightmapConfig config = configurations[confIndex];
			for (int i=0;i<config.lightsToPowerOff.Length;i++) {
				config.lightsToPowerOff[i].enabled = false;
			}
		}
		
		private void DisableRenderers(int confIndex) {
			LightmapConfig config = configurations[confIndex];
			for (int i=0;i<config.objectsToDisable.Length;i++) {
				config.objectsToDisable[i].enabled = false;
			}
		}
		private void EnableRenderers(int confIndex) {
			LightmapConfig config = configurations[confIndex];
			for (int i=0;i<config.objectsToEnable.Length;i++) {
				config.objectsToEnable[i].enabled = true;
			}
		}
		/** 
		 * Switches lightmaps
		 */
		private void SwitchLightmaps(int confIndex) {
			// Builds a fresh LightmapData array sized by the far lightmaps and installs it,
			// replacing the whole live set; slots with no near lightmap, or a null near array, get
			// no direction map.
			LightmapConfig config = configurations[confIndex];
			int num = config.farLightmaps.Length;
			LightmapData[] ld = new LightmapData[num];
			for(int i = 0; i < num; i++)
			{
				ld[i] = new LightmapData();
				if (config.farLightmaps.Length>i) ld[i].lightmapColor = config.farLightmaps[i];
				if (config.nearLightmaps==null) {
					ld[i].lightmapDir = null;
				} else {
					if (config.nearLightmaps.Length>i) ld[i].lightmapDir = config.nearLightmaps[i];
				}
			}
	
			LightmapSettings.lightmaps = ld;
		}
		
		/**
		 * Switches lightprobes
		 */
		private void SwitchLightprobes(int confIndex) {
			LightmapConfig config = configurations[confIndex];
			// An empty probesCoeff leaves the scene's probes untouched.
			if (config.probesCoeff.Length>0) {
				UnityEngine.Rendering.SphericalHarmonicsL2[] spha = new UnityEngine.Rendering.SphericalHarmonicsL2[config.probesCoeff.Length];
				for (int i=0;i<config.probesCoeff.Length;i++) spha[i] = config.probesCoeff[i].ToSphericalHarmonicsL2();
				
				// Installed only when the scene already has light probes with exactly this count;
				// otherwise the stored coefficients are ignored without a warning.
				if (LightmapSettings.lightProbes!=null && LightmapSettings.lightProbes.bakedProbes.Length == spha.Length) LightmapSettings.lightProbes.bakedProbes = spha;
			}
			
		}
		
		/**
		 * Switches objects lightmap index and offset/scale
		 */
		private void SwitchRenderers(int configIndex) {
			// Restores each listed renderer's lightmap slot and scale/offset from the
			// configuration, overwriting any placement change made while patching.
			LightmapConfig config = configurations[configIndex];
			for (int i=0;i<config.lightmapCoords.Length;i++) {
				config.lightmapCoords[i].renderer.lightmapIndex = config.lightmapCoords[i].index;
				config.lightmapCoords[i].renderer.lightmapScaleOffset = config.lightmapCoords[i].UVs;
			}
		}
		/**
		 * Switches reflection probes
		 */
		private void SwitchReflectionProbes(int confIndex) {
			// reflectionProbes and reflectionProbesBakedTextures are parallel arrays indexed
			// together.
			LightmapConfig config = configurations[confIndex];
			for (int i=0;i<config.reflectionProbes.Length;i++) {
				config.reflectionProbes[i].bakedTexture = config.reflectionProbesBakedTextures[i];
			}
		}
		
		// blends reflectionprobes
		private void BlendReflectionProbes(int i1, int i2, float alpha) {
			// Probes are taken from config1, and config2 only supplies the second cubemap at each
			// index, so both configurations must list textures in the same probe order; the
			// blended cubemap is assigned to config1's probe.
			LightmapConfig config1 = configurations[i1];
			LightmapConfig config2 = configurations[i2];
			
			// swap data
			if (_rp==null) {
				// _rp is reallocated only when the probe count changes; otherwise last frame's
				// cubemaps are reused as destinations.
				_rp = new Cubemap[config1.reflectionProbes.Length];
			} else {
				if (_rp.Length!=config1.reflectionProbes.Length) {
					_rp = new Cubemap[config1.reflectionProbes.Length];
				}
			}
			
			for (int i=0;i<config1.reflectionProbes.Length;i++) {
				
				Cubemap src1 = config1.reflectionProbesBakedTextures[i];
				Cubemap src2 = config2.reflectionProbesBakedTextures[i];
				
				// An empty slot makes BlendCubemap instantiate a copy of src1 on first use.
				_rp[i] = BlendCubemap(src1, src2, _rp[i], alpha);
				
				config1.reflectionProbes[i].bakedTexture = _rp[i];

			}
		}

		private void BlendLightProbes(int i1, int i2, float alpha) {
			if (i1==i2) return;
			LightmapConfig config1 = configurations[i1];
			LightmapConfig config2 = configurations[i2];
			
			
			if (config1.probesCoeff.Length>0) {
			
				UnityEngine.Rendering.SphericalHarmonicsL2[] spha = new UnityEngine.Rendering.SphericalHarmonicsL2[config1.probesCoeff.Length];
				// Per probe, result = (1 - alpha) × first + alpha × second using
				// SphericalHarmonicsL2 arithmetic; alpha 0.25 gives three quarters of config1's
				// coefficients plus a quarter of config2's. config2 needs at least as many entries
				// as config1.
				for (int i=0;i<config1.probesCoeff.Length;i++) {
					spha[i] = config1.probesCoeff[i].ToSphericalHarmonicsL2();
					spha[i] = (1f -alpha) * spha[i];
					spha[i] += alpha * config2.probesCoeff[i].ToSphericalHarmonicsL2();
				}
			
				// As in SwitchLightprobes, written only when the scene's probe count matches.
				if (LightmapSettings.lightProbes!=null && LightmapSettings.lightProbes.bakedProbes.Length == spha.Length) LightmapSettings.lightProbes.bakedProbes = spha;
			}

		}
		
		/**
		 * Blends skyboxes
		 */
		private void BlendSkyboxes(int i1, int i2, float alpha) {
			if (i1==i2) return;
			LightmapConfig config1 = configurations[i1];
			LightmapConfig config2 = configurations[i2];
			
			// actually blend skyboxes
			Material m1 = config1.skybox;
			Material m2 = config2.skybox;
			
			// The scratch material is cloned once from config1's skybox with all six faces
			// cleared, so each face gets its own blended texture on first use; it lives until
			// SwitchConfig clears _sky.
			if (_sky==null) {
				_sky = new Material(m1);
				_sky.SetTexture("_FrontTex",null);
				_sky.SetTexture("_BackTex",null);
				_sky.SetTexture("_LeftTex",null);
				_sky.SetTexture("_RightTex",null);
				_sky.SetTexture("_UpTex",null);
				_sky.SetTexture("_DownTex",null);
			}
			
			Texture2D src1 = null;
			Texture2D src2 = null;
			Texture2D dst = null;
			
			// A face is blended only when both materials have a texture there; the second check
			// relies on Unity object truthiness, so a missing or destroyed texture counts as
			// absent and that face of _sky stays as it was.
			if (m1.GetTexture("_FrontTex")!=null && (Texture2D)m2.GetTexture("_FrontTex")) {
				src1 = (Texture2D)m1.GetTexture("_FrontTex");
				src2 = (Texture2D)m2.GetTexture("_FrontTex");
				dst = (Texture2D)_sky.GetTexture("_FrontTex");
				
				dst = BlendTexture2D(src1,src2,dst,alpha);
				_sky.SetTexture("_FrontTex",dst);
			}
			if (m1.GetTexture("_BackTex")!=null && (Texture2D)m2.GetTexture("_BackTex")) {
				src1 = (Texture2D)m1.GetTexture("_BackTex");
				src2 = (Texture2D)m2.GetTexture("_BackTex");
				dst = (Texture2D)_sky.GetTexture("_BackTex");
				
				dst = BlendTexture2D(src1,src2,dst,alpha);
				_sky.SetTexture("_BackTex",dst);
			}
			if (m1.GetTexture("_LeftTex")!=null && (Texture2D)m2.GetTexture("_LeftTex")) {
				src1 = (Texture2D)m1.GetTexture("_LeftTex");
				src2 = (Texture2D)m2.GetTexture("_LeftTex");
				dst = (Texture2D)_sky.GetTexture("_LeftTex");
				
				dst = BlendTexture2D(src1,src2,dst,alpha);
				_sky.SetTexture("_LeftTex",dst);
			}
			if (m1.GetTexture("_RightTex")!=null && (Texture2D)m2.GetTexture("_RightTex")) {
				src1 = (Texture2D)m1.GetTexture("_RightTex");
				src2 = (Texture2D)m2.GetTexture("_RightTex");
				dst = (Texture2D)_sky.GetTexture("_RightTex");
				
				dst= BlendTexture2D(src1,src2,dst,alpha);
				_sky.SetTexture("_RightTex",dst);
			}
			if (m1.GetTexture("_UpTex")!=null && (Texture2D)m2.GetTexture("_UpTex")) {
				src1 = (Texture2D)m1.GetTexture("_UpTex");
				src2 = (Texture2D)m2.GetTexture("_UpTex");
				dst = (Texture2D)_sky.GetTexture("_UpTex");
				
				dst = BlendTexture2D(src1,src2,dst,alpha);
				_sky.SetTexture("_UpTex",dst);
			}
			if (m1.GetTexture("_DownTex")!=null && (Texture2D)m2.GetTexture("_DownTex")) {
				src1 = (Texture2D)m1.GetTexture("_DownTex");
				src2 = (Texture2D)m2.GetTexture("_DownTex");
				dst = (Texture2D)_sky.GetTexture("_DownTex");
				
				dst = BlendTexture2D(src1,src2,dst,alpha);
				_sky.SetTexture("_DownTex",dst);
			}
			
			// The scratch material stays assigned after the fade ends, until a SwitchConfig or an
			// unblended switch replaces it.
			RenderSettings.skybox = _sky;
		}
		
		/**
		 * Blends lightmaps
		 */
		private void BlendLightmaps(int i1, int i2, float alpha) {
			if (i1==i2) return;
			LightmapConfig config1 = configurations[i1];
			LightmapConfig config2 = configurations[i2];
			
			// _ld is sized by the current live lightmap count rather than by the configurations'
			// arrays, and each slot reuses its previous textures as blend destinations.
			int numLightmaps = LightmapSettings.lightmaps.Length;
			
			// swap data
			if (_ld==null) {
				_ld = new LightmapData[numLightmaps];
			} else {
				if (_ld.Length!=numLightmaps) {
					_ld = new LightmapData[numLightmaps];
				}
			}
			
			// get destination blended lightmap
			for(int i = 0; i < numLightmaps; i++)
			{
				if (_ld[i]==null) _ld[i] = new LightmapData();
				
				// Color maps are blended for slots inside config1's far array; config2 is read at
				// the same slot, so it must be at least as long.
				if (config1.farLightmaps.Length>i) {
					Texture2D src1 = config1.farLightmaps[i];
					Texture2D src2 = config2.farLightmaps[i];
					Texture2D dst = _ld[i].lightmapColor;
					_ld[i].lightmapColor = BlendTexture2D(src1,src2,dst,alpha);
				}

				// Direction maps are blended only where config1 has one at that slot.
				if (config1.nearLightmaps.Length>i && config1.nearLightmaps[i]!=null) {
					Texture2D src1 = config1.nearLightmaps[i];
					Texture2D src2 = config2.nearLightmaps[i];
					Texture2D dst = _ld[i].lightmapDir;
					_ld[i].lightmapDir = BlendTexture2D(src1,src2,dst,alpha);
				}
				
			}
			
			// From here on the live lightmaps are the scratch copies, until SwitchConfig installs
			// a configuration's own textures again.
			LightmapSettings.lightmaps = _ld;
		}
		/// <summary>
		/// Linear per-pixel mix of mip level 0: alpha 0 reproduces tex1, alpha 1 tex2, and at 0.5
		/// red values 0.2 and 0.6 give 0.4. On first use destTex is a copy of tex1, so it takes
		/// tex1's size and format; Apply(true) rebuilds the lower mips from the blend. Both sources
		/// must be CPU-readable, and tex2 needs at least tex1's pixel count.
		/// </summary>
		private Texture2D BlendTexture2D(Texture2D tex1, Texture2D tex2, Texture2D destTex, float alpha) {
			if (destTex==null) {
				destTex = Instantiate(tex1);
			}
			Color[] col1 = tex1.GetPixels(0);
			Color[] col2 = tex2.GetPixels(0);
			Color[] blend = new Color[col1.Length];
			for (int i=0;i<col1.Length;i++) {
                blend[i] = (col1[i])*(1-alpha) + (col2[i])*alpha;
			}
			destTex.SetPixels(blend,0);
			destTex.Apply(true);
			return destTex;
		}
		
		/// <summary>
		/// Same mix as BlendTexture2D applied to all six faces at mip 0; one buffer serves every
		/// face because a cubemap's faces share a size, and a single Apply at the end uploads them
		/// and rebuilds the mips.
		/// </summary>
		private Cubemap BlendCubemap(Cubemap c1, Cubemap c2, Cubemap dest, float alpha) {
			if (dest==null) {
				dest = Instantiate(c1);
			}
			int mm = 0;
			Color[] col1 = c1.GetPixels(CubemapFace.PositiveX,mm);
			Color[] col2 = c2.GetPixels(CubemapFace.PositiveX,mm);
			Color[] blend = new Color[col1.Length];
            for (int i = 0; i < col1.Length; i++) {
                blend[i] = (col1[i])*(1 - alpha) + (col2[i])*alpha;
			}
			dest.SetPixels(blend,CubemapFace.PositiveX,mm);
			
			col1 = c1.GetPixels(CubemapFace.PositiveY,mm);
			col2 = c2.GetPixels(CubemapFace.PositiveY,mm);
			for (int i = 0; i < col1.Length; i++) {
                blend[i] = (col1[i])*(1 - alpha) + (col2[i])*alpha;
			}
			dest.SetPixels(blend,CubemapFace.PositiveY,mm);
			
			col1 = c1.GetPixels(CubemapFace.PositiveZ,mm);
			col2 = c2.GetPixels(CubemapFace.PositiveZ,mm);
			for (int i = 0; i < col1.Length; i++) {
                blend[i] = (col1[i])*(1 - alpha) + (col2[i])*alpha;
			}
			dest.SetPixels(blend,CubemapFace.PositiveZ,mm);
			
			col1 = c1.GetPixels(CubemapFace.NegativeX,mm);
			col2 = c2.GetPixels(CubemapFace.NegativeX,mm);
			for (int i = 0; i < col1.Length; i++) {
                blend[i] = (col1[i])*(1 - alpha) + (col2[i])*alpha;
			}
			dest.SetPixels(blend,CubemapFace.NegativeX,mm);

			col1 = c1.GetPixels(CubemapFace.NegativeY,mm);
			col2 = c2.GetPixels(CubemapFace.NegativeY,mm);
			for (int i = 0; i < col1.Length; i++) {
                blend[i] = (col1[i])*(1 - alpha) + (col2[i])*alpha;
			}
			dest.SetPixels(blend,CubemapFace.NegativeY,mm);
			
			col1 = c1.GetPixels(CubemapFace.NegativeZ,mm);
			col2 = c2.GetPixels(CubemapFace.NegativeZ,mm);
			for (int i = 0; i < col1.Length; i++) {
                blend[i] = (col1[i])*(1 - alpha) + (col2[i])*alpha;
			}
			dest.SetPixels(blend,CubemapFace.NegativeZ,mm);

			dest.Apply(true);
			return dest;
		}
		
		/**
		 * Coroutine fade from one configuration to another
		 */
		private System.Collections.IEnumerator FadeFromToCoRoutine(string configName1, string configName2, float duration, bool switchLights=true, bool blendReflectionProbes=true, bool blendSkyboxes=true, bool blendLightprobes = true, bool blendLightmaps=true)
		{
			// Alpha rises from 0 toward 1 over duration seconds of Time.time, one blend per frame;
			// with duration 2, a frame 0.5 s in gives alpha 0.25. The loop stops at the first
			// frame past endTime, so a final blend at exactly 1 is not guaranteed.
			float startTime = Time.time;
			float endTime = startTime + duration;
			while (Time.time <= endTime) {
				float alpha = (Time.time - startTime)/(endTime-startTime);
				BlendConfigs(configName1, configName2, alpha, switchLights,blendReflectionProbes,blendSkyboxes,blendLightprobes,blendLightmaps);
				yield return null;
			}
		}

		
		/**
		 * Copies image from one texture to another
		 */
		private Texture2D CopyTexture(Texture2D sourceTex, int sourceX, int sourceY, int sourceWidth, int sourceHeight, Texture2D destTex, int x, int y, int width, int height) {
			// With a destination, copies a source rectangle into a destination rectangle at mip 0,
			// rebuilds mips and returns that same texture; without one, the rectangles are ignored
			// and a full copy of the source is returned, or null if the source is null.
			Texture2D dst = null;
			// existing image? copy onto it
			if (destTex!=null) {
				dst = destTex;
				Color[] cols = sourceTex.GetPixels(sourceX, sourceY, sourceWidth, sourceHeight, 0);
				dst.SetPixels(x, y, width, height, cols, 0);
				dst.Apply(true);
			// no existing target? just create one
			} else {
				if (sourceTex!=null) dst = Instantiate(sourceTex);
			}
			return dst;
		}
		// copies whole image
		private Texture2D CopyTexture(Texture2D sourceTex, Texture2D destTex) {
			// Copies the whole source to the destination's origin, sizing both rectangles from the
			// source.
			return CopyTexture(sourceTex, 0,0,sourceTex.width, sourceTex.height, destTex, 0,0,sourceTex.width, sourceTex.height);
		}

	}
}
