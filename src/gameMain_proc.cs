/*
 * Runs the game's dialog and connection acts as per-frame state machines, plus the factory methods
 * that create them. Every act keeps its state in the shared AW_* arrays, indexed by the act
 * number. A factory such as makeDia, makeComuSeq or makeCoutAct calls makeAct and fills those
 * arrays; procSub then runs one phase of the act on each call. Each phase writes AW_PHASE to
 * choose the next one, and goto case chains phases within a single call. A dialog that belongs to
 * another act reports its result through AW_SHARE[master] and clears AW_SLAVE[master] when it
 * ends; a dialog with no owner uses dipaRet and dipaAct. The PHP_ACTEND phases clear these
 * handles, along with coseqAct and coutAct.
 */
using System.IO;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public partial class gameMain : GameContext
{
 /// <summary>
 /// Runs one step of act ix. pmode is the act kind and ph is the phase to run. Phases move forward
 /// by assigning AW_PHASE[ix], so one call can run several cases in a row through goto case.
 /// </summary>
 public void procSub		(int ix, int pmode, int ph
		)
	{
		// P keeps ix so that the screenshot callback passed at phase 2052's setup can still reach
		// this act after procSub has returned.
		DialogContext P=new DialogContext();
		int i;
		P.ix = ix;

		if (pmode == DIALOG_TIME)
		{
			switch (ph)
			{
			case 0 :
				// When bit 65536 of the flags is set, the caller's AW_COUNT1 gives the number of
				// part slots; otherwise the count is DOPARES_VOLM. Case 1 builds into the existing
				// array, so a dialog reached from DIALOG_WIIN keeps the shadow already in slot 0.
				AW_DROID[P.ix] = new GameObject[(AW_CHSTS[P.ix] & 65536) != 0 ? AW_COUNT1[P.ix] : DOPARES_VOLM];
				goto case 1;
			case 1 :
				AW_ASTS [P.ix] |= AD_WANTEND;
				// getSizeString leaves the measured text size in mesvec2. The window is the text
				// width plus twice fsx plus 20, and the text height plus twice ch. For example,
				// 300 px of text with fsx 32 gives a width of 300+64+20=384.
				ExGraph.getSizeString(AW_STRING[P.ix][0], AW_SDX[P.ix], AW_SDY[P.ix], AW_ANGLE[P.ix], null);
				float		cpx = mesvec2.x;
				int			f = AW_CHSTS[P.ix];
				AW_DX[P.ix] = mesvec2.x + AW_SDX[P.ix] * 2 + 20;
				AW_DY[P.ix] = mesvec2.y + AW_ANGLE[P.ix] * 2;

				// The low two flag bits replace the measured width with a fixed one: 1 gives 550,
				// 2 gives 640 and 3 gives 800. A value of 0 keeps the measured width.
				switch (f & 3)
				{
				case	1 :			AW_DX[P.ix] = 550;				break;
				case	2 :			AW_DX[P.ix] = 640;				break;
				case	3 :			AW_DX[P.ix] = 800;				break;
				}
				// AW_SCY holds the window's centre Y and AW_SCX its height.
				AW_SCY[P.ix] = ActorPosY[P.ix];
				AW_SCX[P.ix] = AW_DY[P.ix];
				// Type 3 draws the window and its inner frame. The shadow is left out when
				// DIPAW_WIIN is set, because DIALOG_WIIN has already faded one in.
				makeDiaWindow(3, ActorPosX[P.ix], ActorPosY[P.ix], AW_PZ[P.ix], AW_DX[P.ix], AW_DY[P.ix], AW_DROID[P.ix], 0, (f & DIPAW_WIIN) != 0 ? 0 : f & DIPAW_SHADOW);
				ExGraph.setupWall(-1, 1, 0xe0a060);
				// With DIPAW_LEFT the text starts half its width left of the actor's X. The wrap
				// width is 0 for the wide layouts (bits 2 and 3); otherwise it is the window width
				// minus 60, or minus 120 when DIPAW_BAT leaves room for the close key.
				ExGraph.drawText(
						AW_STRING[P.ix][0], (f & DIPAW_LEFT) == 0 ? ActorPosX[P.ix] : ActorPosX[P.ix] - cpx * .5f, ActorPosY[P.ix] - AW_SDY[P.ix] * .25f, AW_PZ[P.ix] - 3, (f & 3) >= 2 ? 0 : AW_DX[P.ix] - ((f & DIPAW_BAT) == 0 ? 60 : 120),
						0x10 + ((AW_CHSTS[P.ix] & DIPAW_LEFT) == 0 ? 32778 : 32776), AW_SDX[P.ix], AW_SDY[P.ix], AW_ANGLE[P.ix], DIMO_COLOR, uicame, AW_DROID[P.ix], DOPA_TEXT
						);
				// When any bit of mask 134400 is set, the dialog opens its own key area.
				// DIPAWS_SKEY records this so that skeyOverEnd is called only if skeyOverStart
				// was.
				if ((f & 134400) != 0)
				{
					AW_CHSTS[P.ix] |= DIPAWS_SKEY;
					skeyOverStart(AW_PZ[P.ix] - 5);
					OscHelper.skeySetVolm(null, skeyArea, 8);
					// AW_CHRNO now holds the key-area base instead of the act number makeDia put
					// there, so checkST(AW_CHRNO) in phase 256 reads the close key.
					AW_CHRNO[P.ix] = skeyArea;

					if ((f & DIPAW_BAT) != 0)
					{
						skeySet(skeyArea, SKEY_DIA_CLOSE);
						// In the narrow layouts the close key sits 40 px inside the window's
						// top-right corner. In the wide layouts its X is BCA_Y_BT.
						OscHelper.moveSkey(skeyArea, 6, (f & 3) < 2 ? ActorPosX[P.ix] + AW_DX[P.ix] * .5f - 40 : BCA_Y_BT, ActorPosY[P.ix] - AW_DY[P.ix] * .5f + 40, 0);
					}
				}
				if ((f & DIPAW_TAP) != 0)
				{
					// The tap marker goes near the bottom-right corner, is turned 90 degrees and
					// starts off; phase 256 blinks it.
					ExGraph.drawZoomImage(matbox[5], (AW_CHSTS[P.ix] & 3) < 2 ? ActorPosX[P.ix] + AW_DX[P.ix] * .5f - BCA_VW_ST : 605, ActorPosY[P.ix] + AW_DY[P.ix] * .5f - BCA_VW_ST, AW_PZ[P.ix] - 3,
							400, 338, 60, 60, 32906, 40, 40, uicame, AW_DROID[P.ix], DOPA_TAP);
					AW_DROID[P.ix][DOPA_TAP].transform.Rotate(new Vector3(0, 0, 90));
					eneOff(AW_DROID[P.ix], DOPA_TAP, 1);
				}
				// Bit value 1 of AW_COUNT1 makes phase 256 close the dialog at once. Bit value 2
				// blocks the close key; the restore-code act sets it during a screenshot.
				AW_COUNT1[P.ix] = 0;
				AW_PHASE[P.ix] = 256;
				break;

			case 240 :
				// Phase 240 waits AW_COUNT0 steps before the dialog becomes live.
				if (--AW_COUNT0[P.ix] > 0)
					break;
				AW_PHASE[P.ix] = 256;
				goto case 256;
			case 256 :
				// The tap marker shows for 20 of every 30 dTiming frames.
				eneActive(AW_DROID[P.ix], DOPA_TAP, 1, (dTiming % 30 < 20));

				if ((AW_CHSTS[P.ix] & DIPAW_BAT) != 0 && checkST(AW_CHRNO[P.ix]) && (AW_COUNT1[P.ix] & 2) == 0)
				{
					playSE((AW_CHSTS[P.ix] & DIPAW_OTOSO) == 0 ? 6 : AW_ARRAY[P.ix][0]);
					diaErase(P.ix);
					break;
				}
				// A negative time or DIPAW_TAP lets a tap close the dialog.
				if (AW_COUNT2[P.ix] < 0 || (AW_CHSTS[P.ix] & DIPAW_TAP) != 0)
				{
					if (TAP_TON)
					{
						diaErase(P.ix);
						break;
					}
				}
				if ((AW_COUNT1[P.ix] & 1) == 0)
				{
					// A time of 0 or less never expires. A positive time counts down and closes
					// the dialog on reaching zero; for example, time 3 closes it on the third step
					// in this phase.
					if (AW_COUNT2[P.ix] <= 0 || --AW_COUNT2[P.ix] != 0)
						break;
				}
				diaErase(P.ix);
				break;
			// Releases the key area if one was opened and clears whichever handle points at this
			// dialog: AW_SLAVE of the master, or dipaAct.
			case	PHP_ACTEND:
				if ((AW_CHSTS[P.ix] & DIPAWS_SKEY) != 0)
					skeyOverEnd();
				if (AW_MASTER[P.ix] > 0)
				{
					AW_SLAVE[AW_MASTER[P.ix]] = 0;
				}
				else
					dipaAct = 0;
				OscHelper.killHamon();
				break;
			}
		}
		else if (pmode == DIALOG_SELECT)
		{
			// r is the dialog's flag word, read once for all phases of this call.
			int 		r = AW_CHSTS[P.ix];

			switch (ph)
			{
			case 0 :
				AW_DROID[P.ix] = new GameObject[(r & 65536) != 0 ? AW_COUNT1[P.ix] : DOPARES_VOLM];
				goto case 1;
			case 1 :
				AW_ASTS [P.ix] |= AD_WANTEND;
				// With no message string the text width is taken as 0, and the window falls back
				// to the default sizes below.
				if (AW_STRING[P.ix][0] != null)
					ExGraph.getSizeString(AW_STRING[P.ix][0], AW_SDX[P.ix], AW_SDY[P.ix], AW_ANGLE[P.ix], null);
				else
					mesvec2.x = 0.0f;
				float		cpx = mesvec2.x;
				float 		plx = AW_DX[P.ix];

				if (AW_STRING[P.ix][0] == null)
				{
					AW_DX[P.ix] = DEFD_WIDTH;
					// With no message the window is only a strip, 30 px high, or 60 px with
					// DIPAW_BAT. A DIPAW_MIDAN dialog gets the default width and 70 px, because
					// its text becomes the heading.
					AW_DY[P.ix] = (r & DIPAW_BAT) == 0 ? 30.0f : 60.0f;
				}
				else if ((r & DIPAW_MIDAN) != 0)
				{
					AW_DX[P.ix] = DEFD_WIDTH;
					AW_DY[P.ix] = 70;
				}
				else
				{
					AW_DX[P.ix] = mesvec2.x + AW_SDX[P.ix] * 2 + 20;
					AW_DY[P.ix] = mesvec2.y + AW_ANGLE[P.ix] * 2;
				}
				// Any choice makes the window at least DEFD_WIDTH wide.
				if (AW_STRING[P.ix].Length > 1 && AW_DX[P.ix] < DEFD_WIDTH)
					AW_DX[P.ix] = DEFD_WIDTH;

				switch (r & 3)
				{
				case	1 :			AW_DX[P.ix] = DEFD_WIDTH;		break;
				case	2 :			AW_DX[P.ix] = 640;				break;
				case	3 :			AW_DX[P.ix] = 800;				break;
				}

				float		ch, posi;

				// AW_COUNT2 is set to the number of strings, which is how many keys phase 256
				// polls. i starts as the number of choices and counts rows: a side-by-side pair
				// (YOKOS) or triple (YOKO3) uses one row. Each row takes 90 px plus 20 px of
				// padding, so 3 stacked choices give ch=290 and a YOKOS pair gives ch=110.
				i = (AW_COUNT2[P.ix] = AW_STRING[P.ix].Length) - 1;
				if ((r & DIPAW_YOKOS) != 0)
					i--;
				else if ((r & DIPAW_YOKO3) != 0)
					i -= 2;
				ch = i == 0 ? 0 : i * 90 + 20;
				// posi places the message so that the message and the choice block are centred
				// together. Flag bit 4 moves the whole block down by half its height, and bit 8
				// moves it up.
				posi = -ch * .5f;

				if ((r & 4) != 0)
					posi += (ch + AW_DY[P.ix]) * .5f;
				else if ((r & 8) != 0)
					posi -= (ch + AW_DY[P.ix]) * .5f;

				AW_SCY[P.ix] = ActorPosY[P.ix] + posi + ch * .5f;
				AW_SCX[P.ix] = AW_DY[P.ix] + ch;

				// plx is the width a caller stored in AW_DX after makeDia, which sets it to 0.
				// With bit 1048576 and a nonzero plx, that width overrides everything computed
				// above.
				if ((r & 1048576) != 0 && plx != 0)
					AW_DX[P.ix] = plx;

				// A DIPAW_MIDAN dialog uses type 7, which adds the striped fill, and drawDiaMidasi
				// then puts its text on the top edge as a heading.
				makeDiaWindow((r & DIPAW_MIDAN) == 0 ? 3 : 7, ActorPosX[P.ix], AW_SCY[P.ix], AW_PZ[P.ix], AW_DX[P.ix], AW_SCX[P.ix], AW_DROID[P.ix], 0, (r & DIPAW_WIIN) != 0 ? 0 : r & DIPAW_SHADOW);
				if (AW_STRING[P.ix][0] != null)
				{
					if ((r & DIPAW_MIDAN) == 0)
					{
						ExGraph.setupWall(-1, 1, 0xe0a060);
						// The wrap width is chosen in this order: plx minus 60 under the width
						// override, then a fixed 520 or 580 for the wide layouts, and otherwise
						// the window width minus the key margin.
						ExGraph.drawText(
								AW_STRING[P.ix][0], (r & DIPAW_LEFT) == 0 ? ActorPosX[P.ix] : ActorPosX[P.ix] - cpx * .5f, ActorPosY[P.ix] + posi - AW_SDY[P.ix] * .25f, AW_PZ[P.ix] - 3,
								(r & 1048576) != 0 && plx > 0 ? plx - 60 : (r & 3) == 2 ? 520 : (r & 3) == 3 ? 580 : AW_DX[P.ix] - ((r & DIPAW_BAT) == 0 ? 60 : 120),
								0x50 + ((r & DIPAW_LEFT) == 0 ? 32778 : 32776), AW_SDX[P.ix], AW_SDY[P.ix], AW_ANGLE[P.ix], DIMO_COLOR, uicame, AW_DROID[P.ix], DOPA_TEXT
								);
					}
					else
						drawDiaMidasi(AW_STRING[P.ix][0], 40, 40, 40, AW_DROID[P.ix], 0);
				}

				// A select dialog always opens a key area. Key 0 is the close key, and choice i
				// uses key skeyArea+i, so the index reported matches the string index.
				AW_CHSTS[P.ix] |= DIPAWS_SKEY;
				skeyOverStart(AW_PZ[P.ix] - 5);
				OscHelper.skeySetVolm(null, skeyArea, 8);
				AW_CHRNO[P.ix] = skeyArea;

				if ((r & DIPAW_BAT) != 0)
				{
					skeySet(skeyArea, SKEY_DIA_CLOSE);
					OscHelper.moveSkey(skeyArea, 6, (r & 3) < 2 ? ActorPosX[P.ix] + AW_DX[P.ix] * .5f - 40 : BCA_Y_BT, ActorPosY[P.ix] + posi - AW_DY[P.ix] * .5f, 0);
				}
				// Each choice key is placed from the message bottom (ActorPosY+posi+AW_DY/2) plus
				// 30 px.
				for (i = 1; i < AW_STRING[P.ix].Length; i++)
				{
					float		fsx1, fsy1, cr1;

					// AW_ARRAY is laid out as [0] = n, then per-option flags from [1], sound
					// numbers from [n+1] and packed font sizes from [2n+1]. Bit 4 of an option's flags
					// selects its own sizes, and a zero value falls back to the default.
					if ((r & DIPAW_OTOSO) != 0 && AW_ARRAY[P.ix] != null && (AW_ARRAY[P.ix][i + 1] & DIPAA_FONT) != 0 && AW_ARRAY[P.ix][AW_ARRAY[P.ix][0] * 2 + i + 1] != 0)
					{
						int		fi = AW_ARRAY[P.ix][AW_ARRAY[P.ix][0] * 2 + i + 1];

						// The sizes are packed a byte each. For example, 0x40c060 gives fsx1=64,
						// fsy1=192, cr1=96.
						fsx1 = (fi >> 16) & 0xff;
						fsy1 = (fi >> 8) & 0xff;
						cr1 = (fi) & 0xff;
					}
					else
						fsx1 = fsy1 = cr1 = 32;
					// In the stacked layout the keys are centred at X 320 and 90 px apart. For
					// example, choice 2 sits 30+90 px below the message.
					if ((r & (DIPAW_YOKOS | DIPAW_YOKO3)) == 0)
					{
						if (AW_STRING[P.ix][i] != null)
							skeySetM(skeyArea + i, SKEY_DIA_BUT, AW_STRING[P.ix][i], fsx1, fsy1, cr1, 310, 0x206030, 0x206030);
						OscHelper.moveSkey(skeyArea + i, 6, 320, ActorPosY[P.ix] + posi + AW_DY[P.ix] * .5f + 30 + (i - 1) * 90, 0);
					}
					else if ((r & DIPAW_YOKOS) != 0)
					{
						int		sz = SKEY_DIA_BUT2;
						float	d1 = 150, d2 = 200;

						// A YOKOS pair sits at 320∓150 with wide keys. A window narrower than 580
						// uses the smaller key and ±120.
						if (AW_DX[P.ix] < 580)
						{
							sz = SKEY_DIA_BUT3;
							d1 = 120;
							d2 = 150;
						}

						if (AW_STRING[P.ix][i] != null)
							skeySetM(skeyArea + i, sz, AW_STRING[P.ix][i], fsx1, fsy1, cr1, d2, 0x206030, 0x206030);
						OscHelper.moveSkey(skeyArea + i, 6, i == 1 ? 320 - d1 : 320 + d1, ActorPosY[P.ix] + posi + AW_DY[P.ix] * .5f + 30, 0);
					}
					else
					{
						if (AW_STRING[P.ix][i] != null)
							skeySetM(skeyArea + i, SKEY_DIA_BUT3, AW_STRING[P.ix][i], fsx1, fsy1, cr1, 160, 0x206030, 0x206030);
						// A YOKO3 triple sits at X 120, 320 and 520.
						OscHelper.moveSkey(skeyArea + i, 6, i == 1 ? 120 : i == 2 ? 320 : 520, ActorPosY[P.ix] + posi + AW_DY[P.ix] * .5f + 30, 0);
					}
				}

				AW_COUNT1[P.ix] = 0;
				AW_PHASE[P.ix] = 256;
				break;
			case 256 :
				// Bit value 1 of AW_COUNT1 closes the dialog without a result.
				if ((AW_COUNT1[P.ix] & 1) != 0)
				{
					diaErase(P.ix);
					break;
				}
				// Flag bit 268435456 makes the dialog ignore its keys.
				if ((r & 268435456) != 0)
					break;

				// Keys 0 to AW_COUNT2-1 are polled, but only indices up to 7 can answer.
				for (i = 0; i < AW_COUNT2[P.ix]; i++)
				{
					if (i > 7) continue;
					if (checkST(AW_CHRNO[P.ix] + i))
					{
						// While bit value 2 of AW_COUNT1 is set, presses are skipped and the
						// dialog stays open.
						if ((AW_COUNT1[P.ix] & 2) != 0)
							continue;
						if ((r & DIPAW_OTOSO) != 0)
						{
							// Under DIPAW_OTOSO the option's flags decide: DIPAA_OFF makes the key
							// inert, and DIPAA_OTO plays the option's own sound instead of the
							// default, with no sound if that number is negative.
							int		fl = AW_ARRAY[P.ix][1 + i];

							if ((fl & DIPAA_OFF) != 0)
								continue;
							if ((fl & DIPAA_OTO) != 0)
							{
								if (AW_ARRAY[P.ix][AW_ARRAY[P.ix][0] + 1 + i] >= 0)
									playSE(AW_ARRAY[P.ix][AW_ARRAY[P.ix][0] + 1 + i]);
								break;
							}
						}
						// By default key 0 plays sound 6 and the others play 9. Key 2 in the YOKOS
						// layout and key 3 in the YOKO3 layout, the last of the row, also play 6.
						playSE((r & (DIPAW_YOKOS | DIPAW_YOKO3)) == 0 ? i == 0 ? 6 : 9 : (r & DIPAW_YOKO3) == 0 ? i == 0 || i == 2 ? 6 : 9 : i == 0 || i == 3 ? 6 : 9);
						break;
					}
				}
				// If the loop ran to the end, no key was pressed this step.
				if (i == AW_COUNT2[P.ix])
					break;

				// The key index goes to AW_SHARE of the master, or to dipaRet when there is no
				// master, before the fade starts.
				if (AW_MASTER[P.ix] > 0)
				{
					AW_SHARE[AW_MASTER[P.ix]] = i;
				}
				else
					dipaRet = i;
				diaErase(P.ix);
				break;
			case	PHP_ACTEND:
				if ((AW_CHSTS[P.ix] & DIPAWS_SKEY) != 0)
					skeyOverEnd();
				if (AW_MASTER[P.ix] > 0)
				{
					AW_SLAVE[AW_MASTER[P.ix]] = 0;
				}
				else
					dipaAct = 0;
				OscHelper.killHamon();
				break;
			}
		}
		else if (pmode == DIALOG_ERASE)
		{
			switch (ph)
			{
			case	0 :
				// Phase 0 waits for AW_COUNT1 to become nonzero. diaErase skips this by entering
				// at phase 1 with AW_COUNT1 already 1.
				AW_ASTS[P.ix] |= AD_WANTEND;
				AW_COUNT1[P.ix] = 0;
				AW_PHASE[P.ix] = 1;
				break;

			case 1 :
				if (AW_COUNT1[P.ix] == 0)
					break;
				// With nothing in slot 0 there is nothing to fade, so the act ends at once.
				if (AW_DROID[P.ix][0] == null)
				{
					killAct(P.ix);
					break;
				}
				// Every part except slot 0 is removed immediately; slot 0 then fades alone.
				killDroid(AW_DROID[P.ix], 1, AW_DROID[P.ix].Length - 1);
				goto case 100;
			case 100 :
				AW_ASTS[P.ix] |= AD_WANTEND;

				// Saves slot 0's tint colour and alpha, then fades over 10 steps at
				// alpha*count/10. For example, alpha 152 becomes 136 at count 9, and the act ends
				// when the count reaches 0.
				Color	crl = AW_DROID[P.ix][0].GetComponent<Renderer>().material.GetColor("_TintColor");
				AW_COUNT2[P.ix] = getColorRGB(crl, 1);
				AW_COUNT3[P.ix] = getColorAlpha(crl, 2);
				AW_COUNT1[P.ix] = 10;
				AW_PHASE[P.ix] = 101;
				break;

			case 101 :
				if (--AW_COUNT1[P.ix] == 0)
				{
					killAct(P.ix);
					break;
				}
				setMonoColor(AW_DROID[P.ix][0].GetComponent<Renderer>().material, AW_COUNT2[P.ix], AW_COUNT3[P.ix] * AW_COUNT1[P.ix] / 10);
				break;

			case	PHP_ACTEND:
				// The erase act takes over the dialog's handle, so this is where dipaAct or
				// AW_SLAVE[master] is cleared for a closed dialog.
				if (AW_MASTER[P.ix] > 0)
				{
					AW_SLAVE[AW_MASTER[P.ix]] = 0;
				}
				else
					dipaAct = 0;
				break;
			}
		}
		else if (pmode == DIALOG_WIIN)
		{
			switch (ph)
			{
			case 0 :
				AW_DROID[P.ix] = new GameObject[(AW_CHSTS[P.ix] & 65536) != 0 ? AW_COUNT1[P.ix] : DOPARES_VOLM];
				// The shadow goes into slot 0 of the dialog's own array, which the real dialog
				// later reuses.
				ExGraph.makeShadow(0, 0, AW_PZ[P.ix], AW_DROID[P.ix], 0);

				AW_COUNT0[P.ix] = 0;
				AW_PHASE[P.ix] = 16;
				break;

			case 16 :
				AW_COUNT0[P.ix]++;
				// Fades the shadow in from alpha 0 to 152 over 20 steps; step 10 gives 76.
				setMonoColor(AW_DROID[P.ix][0].GetComponent<Renderer>().material, 0, 152 * AW_COUNT0[P.ix] / 20);

				if (AW_COUNT0[P.ix] >= 20)
				{
					// The act turns into the kind makeDia saved in AW_CHRNO and resumes at phase
					// 1, which keeps the part array and skips reallocating it.
					AW_ACTNO[P.ix] = AW_CHRNO[P.ix];
					AW_PHASE[P.ix] = 1;
				}
				break;
			}
		}
		else if (pmode == OSIRASE_MAIN)
		{
			switch (ph)
			{
			case 0 :
				int			pz;
				// A notice screen uses 30 part slots and holds one key area for its whole life.
				AW_DROID[P.ix] = new GameObject[30];
				skeyOverStart(20);
				OscHelper.skeySetVolm(null, skeyArea, 8);

				// AW_ARRAY gets one mark per notice or comment, set once its last page has been
				// shown.
				AW_ARRAY[P.ix] = new int[AW_COUNT2[P.ix] == 0 ? osiraseVolm : komesVolm];
				AW_COUNT4[P.ix] = 0;
				AW_PHASE[P.ix] = 256;
				break;

			case 256 :
				AW_COUNT4[P.ix] = 0;
				// An image notice begins with a prefix of 4 characters and a 3-digit image number,
				// so its tags start at index 7 or later.
				if (AW_COUNT2[P.ix] == 0 && osirase[AW_COUNT1[P.ix]].IndexOf("pic:") == 0)
				{
					pz = osirase[AW_COUNT1[P.ix]].IndexOf("have:");
					// A tag of 5 characters plus 3 digits names a 1-based zukanData entry. The
					// notice is skipped when that entry's [0] is 30 or more, and for the first tag
					// also when checkGenteiOK fails.
					if (pz >= 7 && (
							!Character.checkGenteiOK() || zukanData[int.Parse(osirase[AW_COUNT1[P.ix]].Substring(pz + 5, 3)) - 1][0] >= 30))
						goto case 648;
					pz = osirase[AW_COUNT1[P.ix]].IndexOf("motu:");
					if (pz >= 7 &&
							zukanData[int.Parse(osirase[AW_COUNT1[P.ix]].Substring(pz + 5, 3)) - 1][0] >= 30)
						goto case 648;
					// A notice holding this fixed text tag is skipped when checkRecipeVolm(30, 5)
					// fails.
					if (osirase[AW_COUNT1[P.ix]].IndexOf("妖精ガチャ") >= 7 && !Character.checkRecipeVolm(30, 5))
						goto case 648;

					// The image number goes to sndBuffer[0], and the notice is shown as a single
					// page fetched over the network at phase 1024.
					sndBuffer[0] = int.Parse(osirase[AW_COUNT1[P.ix]].Substring(4, 3));
					sndBuffer[1] = 0;
					AW_TYPENO[P.ix] = 1;
					miniosiVolm = 1;
					goto case 1024;
				}

				AW_TYPENO[P.ix] = 0;
				// A text notice or comment is split into pages of 10 lines before the frame is
				// drawn.
				splitOsirase(AW_COUNT2[P.ix] == 0 ? osirase[AW_COUNT1[P.ix]] : komes[AW_COUNT1[P.ix]]);

				AW_DX[P.ix] = BCA_Y_BT;
				AW_SDX[P.ix] = 544;
				ActorPosY[P.ix] = 180;
				AW_DY[P.ix] = 680;
				// The frame is all four window layers, with its top at Y 180 and a height of 680,
				// so its centre Y is 180+340=520.
				makeDiaWindow(15, 320, ActorPosY[P.ix] + AW_DY[P.ix] * .5f, 27, AW_DX[P.ix], AW_DY[P.ix], AW_DROID[P.ix], 0, DIPAW_SHADOW);
				drawDiaMidasi("お知らせ", 40, 40, 40, AW_DROID[P.ix], 0);

				// AW_SCY first holds the button image's Y relative to the window parent. It is
				// then converted to screen Y, where phase 528 places the keys over that image.
				AW_SCY[P.ix] = AW_DY[P.ix] * .5f - BCA_RZ_ST;
				ExGraph.drawZoomImage(matbox[1], 0, AW_SCY[P.ix], -.4f, 354, 284, 164, 60, 49290, 164, 60, AW_DROID[P.ix][DOPA_OYA], AW_DROID[P.ix], 11);
				AW_SCY[P.ix] += ActorPosY[P.ix] + AW_DY[P.ix] * .5f + BCA_VW_ST;
				ExGraph.drawText(AW_COUNT2[P.ix] == 0 ? osiraseTitle[AW_COUNT1[P.ix]] : komesTitle[AW_COUNT1[P.ix]], 320 - AW_SDX[P.ix] * .5f, ActorPosY[P.ix] + 40, 25, AW_SDX[P.ix], 0x8040, 32, 32, 40, DIMO_COLOR, uicame, AW_DROID[P.ix], 13);
				ExGraph.drawText("－－－－－－－－－－－－－－－－－－", 320, ActorPosY[P.ix] + 150, 25, 0x8002, 32, 40, 0x40ff40, AW_DROID[P.ix], 14);

				goto case 512;
			case 512 :
				// The page text is redrawn into slot 15 each time the page changes. With several
				// pages, slot 16 shows the page counter "(n/m)".
				ExGraph.drawText(miniosi[AW_COUNT4[P.ix]], 320 - AW_SDX[P.ix] * .5f, ActorPosY[P.ix] + 180, 25, AW_SDX[P.ix], 0x8040, 32, 32, 40, DIMO_COLOR, uicame, AW_DROID[P.ix], 15);
				if (miniosiVolm > 1)
					ExGraph.drawText("(" + (AW_COUNT4[P.ix] + 1) + "/" + miniosiVolm + ")", 320, ActorPosY[P.ix] + 40 + 80, 25, 0x8002, 32, 32, 32, DIMO_COLOR, uicame, AW_DROID[P.ix], 16);

				// Reaching the last page marks the item as seen and records it as read: a notice
				// stores holdVersion[13], and a comment stores its komesID.
				if (AW_COUNT4[P.ix] >= miniosiVolm - 1)
				{
					AW_ARRAY[P.ix][AW_COUNT1[P.ix]] = 1;
					if (AW_COUNT2[P.ix] == 0)
						osiraseRead[AW_COUNT1[P.ix]] = holdVersion[13];
					else
						komesRead[AW_COUNT1[P.ix]] = komesID[AW_COUNT1[P.ix]];
				}

				goto case 528;
			case 528 :
				// All three page keys are cleared and rebuilt each time. The confirm key appears
				// only for a single page or after the last page has been reached; back appears
				// unless on page 0, and next unless on the last page.
				skeySet(skeyArea + 1, 0);
				skeySet(skeyArea + 1 + 1, 0);
				skeySet(skeyArea + 1 + 2, 0);

				if (miniosiVolm == 1 || AW_ARRAY[P.ix][AW_COUNT1[P.ix]] != 0)
				{
					skeySetM(skeyArea + 1 + 1, (SKA_WALL | SKEY_OSI_CEN), "確認", 36, 36, 36, 0xffffff, 0x40c060);
					OscHelper.moveSkey(skeyArea + 1 + 1, 6, 320, AW_SCY[P.ix] + 3, 0);
				}

				if (miniosiVolm > 1)
				{
					if (AW_COUNT4[P.ix] > 0)
					{
						skeySet(skeyArea + 1, SKEY_OSI_BACK);
						OscHelper.moveSkey(skeyArea + 1, 6, 320 - AW_DX[P.ix] * .5f + 50, AW_SCY[P.ix] + 5, 0);
					}
					if (AW_COUNT4[P.ix] < miniosiVolm - 1)
					{
						skeySet(skeyArea + 1 + 2, SKEY_OSI_NEXT);
						OscHelper.moveSkey(skeyArea + 1 + 2, 6, 320 + AW_DX[P.ix] * .5f - 50, AW_SCY[P.ix] + 5, 0);
					}
				}
				AW_PHASE[P.ix] = 544;
				goto case 544;


			case 544 :
				if (checkST(skeyArea + 1))
				{
					playSE(27);
					AW_COUNT4[P.ix]--;
					goto case 512;
				}
				if (checkST(skeyArea + 1 + 2))
				{
					playSE(27);
					AW_COUNT4[P.ix]++;
					goto case 512;
				}
				if (checkST(skeyArea + 1 + 1))
				{
					playSE(27);
					goto case 640;
				}
				else
				{
					// The back and next keys bob upward by up to 10 px in a half-sine over each 30
					// frames.
					OscHelper.offsetSkey(skeyArea + 1, 2, 0, Mathf.Sin(dTiming % 30 * 3.14159265f / 30) * -10, 0);
					OscHelper.offsetSkey(skeyArea + 1 + 2, 2, 0, Mathf.Sin(dTiming % 30 * 3.14159265f / 30) * -10, 0);
				}
				break;

			case 640 :
				// Closing removes the keys and every part but slot 0, drops any banner texture,
				// and fades slot 0 out from 152 to 0 over 20 steps.
				skeyClear();
				killDroid(AW_DROID[P.ix], 1, AW_DROID[P.ix].Length - 1);
				if(AW_TYPENO[P.ix] != 0)
				{
					banaTex = null;
				}
				AW_COUNT0[P.ix] = 20;
				AW_PHASE[P.ix] = 641;
				break;

			case 641 :
				AW_COUNT0[P.ix]--;
				if (AW_DROID[P.ix] != null && AW_DROID[P.ix][0] != null)
					setMonoColor(AW_DROID[P.ix][0].GetComponent<Renderer>().material, 0, 152 * AW_COUNT0[P.ix] / 20);
				if (AW_COUNT0[P.ix] > 0)
					break;
				goto case 648;

			case 648 :
				// Moves to the next item. Notices outside their start and end minutes, or already
				// read, are skipped; comments go in order. Running past the end finishes the act
				// at 656.
				if (AW_COUNT2[P.ix] == 0)
				{
					do
					{
						if (++AW_COUNT1[P.ix] >= osiraseVolm)
							goto case 656;
						i = GameSub.getNowMin();
				} while (osiraseStart[AW_COUNT1[P.ix]] > i || osiraseEnd[AW_COUNT1[P.ix]] < i || osiraseRead[AW_COUNT1[P.ix]] != 0);
				}
				else
				{
					if (++AW_COUNT1[P.ix] >= komesVolm)
						goto case 656;
				}
				goto case 256;

			case 1024 :
				// The banner notice rebuilds the same frame, shows waiting text in slot 12, and
				// starts connection 12 with a limit of 1200 steps.
				AW_DX[P.ix] = BCA_Y_BT;
				ActorPosY[P.ix] = 180;
				AW_DY[P.ix] = 680;
				AW_SDX[P.ix] = 544;
				makeDiaWindow(15, 320, ActorPosY[P.ix] + AW_DY[P.ix] * .5f, 27, AW_DX[P.ix], AW_DY[P.ix], AW_DROID[P.ix], 0, DIPAW_SHADOW);
				drawDiaMidasi("お知らせ", 40, 40, 40, AW_DROID[P.ix], 0);
				AW_SCY[P.ix] = AW_DY[P.ix] * .5f - BCA_RZ_ST;
				ExGraph.drawZoomImage(matbox[1], 0, AW_SCY[P.ix], -.4f, 354, 284, 164, 60, 49290, 164, 60, AW_DROID[P.ix][DOPA_OYA], AW_DROID[P.ix], 11);
				AW_SCY[P.ix] += ActorPosY[P.ix] + AW_DY[P.ix] * .5f + BCA_VW_ST;
				ExGraph.drawText(AW_COUNT2[P.ix] == 0 ? osiraseTitle[AW_COUNT1[P.ix]] : komesTitle[AW_COUNT1[P.ix]], 320 - AW_SDX[P.ix] * .5f, ActorPosY[P.ix] + 40, 25, AW_SDX[P.ix], 0x8040, 32, 32, 40, DIMO_COLOR, uicame, AW_DROID[P.ix], 13);
				ExGraph.drawText("－－－－－－－－－－－－－－－－－－", 320, ActorPosY[P.ix] + 150, 25, 0x8002, 32, 40, 0x40ff40, AW_DROID[P.ix], 14);
				ExGraph.drawText("通信中です。\nお待ちください……", 320, 370, 25, 0x8002, 32, 40, DIMO_COLOR, AW_DROID[P.ix], 12);

				banaTex = null;
				ComuController.ConnectStart(12);
				gbanTime = 1200;

				AW_PHASE[P.ix] = 1036;
				break;

			case 1036 :
				// A timeout or a negative result removes the waiting text and shows the failure
				// message. The notice stays unread, so it can be shown again later.
				if (--gbanTime <= 0)
				{
					killDroid(AW_DROID[P.ix], 12, 1);

					AW_PHASE[P.ix] = 1152;
					break;
				}
				if (ComuController.comuResult == 0)
					break;
				if (ComuController.comuResult < 0)
				{
					killDroid(AW_DROID[P.ix], 12, 1);

					AW_PHASE[P.ix] = 1152;
					break;
				}

				// On success the notice counts as read, and banaTex is drawn into slot 12,
				// replacing the waiting text.
				osiraseRead[AW_COUNT1[P.ix]] = holdVersion[13];
				Material		matb = new Material(Shader.Find("Unlit/Transparent"));
				matb.color = Color.white;
				matb.mainTexture = banaTex;
				ExGraph.drawZoomImage(matb, 320, 590, 25, 0, 0, 0, 0, 32906, 0, 0, uicame, AW_DROID[P.ix], 12);

				goto case 528;

			case 1152 :
				ExGraph.drawText("通信に失敗しました。\nこのお知らせをスキップします。\n\nのちほど、あらためてご確認下さい。", BCA_VW_EN, 360, 25, 545, 0x8040, 32, 32, 40, DIMO_COLOR, uicame, AW_DROID[P.ix], 15);
				goto case 528;

			case 656 :
				// Ends the notice run: releases the key area, removes the act and clears dipaAct.
				skeyOverEnd();
				killAct(P.ix);
				dipaAct = 0;
				break;
			}
		}
		else if (pmode == RECODE_MAIN)
		{
			// In the screenshot phases the mail and camera keys are still read, but the answers
			// are dropped, so neither key starts anything while the capture runs.
			if (ph >= 2048)
			{
				checkST(AW_CHRNO[P.ix] + 2);
				checkST(AW_CHRNO[P.ix] + 3);
			}

			switch (ph)
			{
			case 0 :
				// On entry AW_MASTER carries the message variant, 0, 1 or more. It is moved to
				// AW_COUNT2 and cleared, so the code is not treated as a master index.
				AW_COUNT2[P.ix] = AW_MASTER[P.ix];
				AW_MASTER[P.ix] = 0;

				goto case 16;
			case 16 :
				float		cy = 0, axbot = 0, by = 0;

				// Variant 0 is the settings view, 1 is after the first entry, and anything else is
				// after a restore. Each sets the title and the layout: cy is the code's Y, by the
				// note's Y (0 for none), and axbot the Y of the mail and camera keys.
				switch (AW_COUNT2[P.ix])
				{
				case 0 :
					mesBuffer = new string[2];
					mesBuffer[0] = "復活コード";
					cy = -200;
					axbot = 420;
					break;
				case 1 :
					mesBuffer = new string[3];
					mesBuffer[0] = "あなたの復活コードです。";
					cy = -260;
					by = 240;
					axbot = 365;
					break;

				default :
					mesBuffer = new string[3];
					mesBuffer[0] = "復活に成功しました。\nこれが新しい復活コードです。";
					cy = -240;
					by = 260;
					axbot = 380;
					break;
				}

				// The blank lines leave space in the message for the code, which is drawn
				// separately at cy.
				mesBuffer[0] += "\n\n\n\n\n\n\n引きつぎなどに使うので\n大切に保管し、第三者へ教えたり\n公開したりしないでください。";
				mesBuffer[1] = "確認";
				// Opens a select dialog owned by this act with a single confirm choice; makeDia
				// stores its act index in AW_SLAVE[P.ix].
				makePlaneSelect(mesBuffer, 320, 480, 25, 32, 32, 40, P.ix, 259);
				i = AW_SLAVE[P.ix];

				driveAct(i);
				// The mail key is added at skeyArea+2 and the camera key at +3, with their icons
				// drawn onto those keys' objects.
				AW_CHRNO[P.ix] = skeyArea;
				ExGraph.setupWall(-1, 1, 0xe0a060);
				ExGraph.drawText(con_rescode, 0, cy, -1, 49170, 48, 48, 48, DIMO_COLOR, AW_DROID[i][DOPA_OYA], AW_DROID[i], 13);

				if (by != 0)
				{
					ExGraph.drawText("※設定画面でいつでも確認できます。", 0, by, -1, 49170, 32, 32, 40, DIMO_COLOR, AW_DROID[i][DOPA_OYA], AW_DROID[i], 14);
				}

				skeySet(skeyArea + 2, 18);
				OscHelper.moveSkey(skeyArea + 2, 6, 200, axbot, 0f);

				skeySet(skeyArea + 3, 18);
				OscHelper.moveSkey(skeyArea + 3, 6, 440, axbot, 0f);

				Material		matc = new Material(Shader.Find("Unlit/Transparent"));
				matc.color = Color.white;
				matc.mainTexture = Resources.Load("Image/mail", typeof(Texture)) as Texture;
				ExGraph.drawZoomImage(matc, 0, 0, -1, 0, 0, 0, 0, 49290, 120, 120, sob[(skeyArea + 2) * 4], AW_DROID[i], 15);

				Material		matd = new Material(Shader.Find("Unlit/Transparent"));
				matd.color = Color.white;
				matd.mainTexture = Resources.Load("Image/camera", typeof(Texture)) as Texture;
				ExGraph.drawZoomImage(matd, 0, 0, -1, 0, 0, 0, 0, 49290, 120, 120, sob[(skeyArea + 3) * 4], AW_DROID[i], 16);

				AW_PHASE[P.ix] = 256;
				break;

			case 256 :
				// While the dialog is open, the mail key composes a mail containing the code. The
				// camera key blocks the dialog's keys (bit value 2), deletes any earlier file,
				// captures the screen under that name, and waits up to 180 steps for the file to
				// appear.
				if (AW_SLAVE[P.ix] > 0)
				{
					if (checkST(AW_CHRNO[P.ix] + 2))
					{
						MailTo("", "たこやきコロタン　復活コード", "復活コードは「" + con_rescode + "」です。\n大切に保管し、第三者へ教えたり\n公開したりしないでください。");
					}
					else if (checkST(AW_CHRNO[P.ix] + 3))
					{
						AW_COUNT1[AW_SLAVE[P.ix]] |= 2;
						AW_STRING[P.ix] = new string[2];
						AW_STRING[P.ix][0] = "tmp.png";
						AW_STRING[P.ix][1] = Application.persistentDataPath + "/" + AW_STRING[P.ix][0];
						if (File.Exists(AW_STRING[P.ix][1]))
						{
							File.Delete(AW_STRING[P.ix][1]);
						}
						Application.CaptureScreenshot(AW_STRING[P.ix][0]);
						AW_COUNT0[P.ix] = 180;
						AW_PHASE[P.ix] = 2048;
					}
				}
				else
				{
					// Once the dialog has closed through its confirm choice, the act ends and
					// clears dipaAct.
					dipaAct = 0;
					killAct(P.ix);
				}
				break;

			case 512 :
				// On failure the dialog is removed and a message is shown with time -2, so only a
				// tap closes it. Phase 513 waits for that, then rebuilds the code dialog at phase
				// 16.
				killAct(AW_SLAVE[P.ix]);
				makePlaneDialog("スクリーンショットの撮影に\n失敗しました。", 320, 480, 15, 32, 32, 48, -2, P.ix, 2307);
				AW_PHASE[P.ix] = 513;
				break;

			case 513 :
				if (AW_SLAVE[P.ix] > 0)
				{
					break;
				}
				goto case 16;

			case 2048 :
				if (!File.Exists(AW_STRING[P.ix][1]))
				{
					if (--AW_COUNT0[P.ix] <= 0)
					{
						goto case 512;
					}
					break;
				}
				// The file exists. AW_CHSTS is cleared to serve as the result flag, which
				// OnGotScreenShot sets to 1, and the act waits a fixed 360 steps before reading
				// it.
				AW_COUNT0[P.ix] = 360;
				AW_CHSTS[P.ix] = 0;
				PluginUtility.instance.SaveScreenShot(AW_STRING[P.ix][1], P.OnGotScreenShot);
				AW_PHASE[P.ix] = 2052;
				break;
			case 2052 :
				if (--AW_COUNT0[P.ix] > 0)
					break;
				File.Delete(AW_STRING[P.ix][1]);
				if (AW_CHSTS[P.ix] == 0)
				{
					goto case 512;
				}

				// A successful save shows a white flash at alpha 128 for 4 steps with a sound. The
				// dialog's keys are then unblocked and the act returns to phase 256.
				AW_DROID[P.ix] = new GameObject[1];
				ExGraph.makeShadow(0xffffff, 128, 9, AW_DROID[P.ix], 0);
				playSE(31);
				AW_COUNT0[P.ix] = 4;
				AW_PHASE[P.ix] = 2054;
				break;
			
			case 2054 :
				if (--AW_COUNT0[P.ix] > 0)
					break;
				killDroid(AW_DROID[P.ix]);

				AW_COUNT1[AW_SLAVE[P.ix]] &= ~2;
				AW_PHASE[P.ix] = 256;
				break;
			}
		}
		else if (pmode == TUBUYAKI_MAIN)
		{
			switch (ph)
			{
			case	0 :
				AW_ASTS[P.ix] |= AD_WANTEND;
				AW_DROID[P.ix] = new GameObject[DOPARES_VOLM];

				// Types 0 and 1 use a window at Y 440, 400 px high. Type 2 sits at Y 300 and is
				// 610 px high when gold is offered, or 550 without.
				i = AW_COUNT4[P.ix];
				ActorPosY[P.ix] = i < 2 ? 440f : 300;
				AW_DY[P.ix] = i < 2 ? 400 : AW_COUNT2[P.ix] > 0 ? 610 : 550;

				makeDiaWindow(3, 320, ActorPosY[P.ix] + AW_DY[P.ix] * .5f, 31, 560, AW_DY[P.ix], AW_DROID[P.ix], 0, DIPAW_SHADOW);
				ExGraph.drawText(
						i < 2 ? "どれでつぶやきますか？" : "「たこやきコロタン」のことを\n" + userName + "のお友だちにも\n広めてもらえませんか？",
				320, ActorPosY[P.ix] + (i < 2 ? 30 : 100), 28, 0x8002, 32, 32, 40, DIMO_COLOR, uicame, AW_DROID[P.ix], 11);

				if (i == 2)
				{
					ExGraph.drawText(AW_COUNT2[P.ix] > 0 ? "アルバイト" : "友だち招待", 320, ActorPosY[P.ix] + 20, 28, 0x8002, 40, 40, 40, DIMO_COLOR, uicame, AW_DROID[P.ix], 21);
					if (AW_COUNT2[P.ix] > 0)
						ExGraph.drawText(AW_COUNT2[P.ix] + "G をプレゼント！", 320, ActorPosY[P.ix] + AW_DY[P.ix] - 90, 28, 0x8002, 32, 32, 40, DIMO_COLOR, uicame, AW_DROID[P.ix], 22);
				}


				// Keys 0, 1 and 3 are the share choices with icons; key 2 is left unset and its
				// icon skipped. Key 4 declines. The pressed key index becomes dipaRet.
				skeyOverStart(26);
				skeyTrans = false;
				noTouch = false;
				AW_CHRNO[P.ix] = skeyArea;
				OscHelper.skeySetVolm(null, skeyArea, 8);

				float		cy = ActorPosY[P.ix] + (i < 2 ? 180 : 330);

				skeySet(skeyArea, SKEY_TUBU);
				skeySet(skeyArea + 1, SKEY_TUBU);
				skeySet(skeyArea + 3, SKEY_TUBU);
				OscHelper.moveSkey(skeyArea, 6, 160, cy, 0);
				OscHelper.moveSkey(skeyArea + 1, 6, 320, cy, 0);
				OscHelper.moveSkey(skeyArea + 3, 6, 480, cy, 0);

				skeySetM(skeyArea + 4, SKEY_DIA_BUT, i < 2 ? "つぶやかない" : "広めない", 32, 32, 0x206030, 0x206030);
				OscHelper.moveSkey(skeyArea + 4, 6, 320, cy + 130, 0);

				Material[]		mat = new Material[4];
				for (i = 0; i < 4; i++)
				{
					if (i == 2) continue;

					mat[i] = new Material(Shader.Find("Unlit/Transparent"));
					mat[i].color = Color.white;
					mat[i].mainTexture = Resources.Load("Image/" + STB_MUTICON[i], typeof(Texture)) as Texture;
					ExGraph.drawZoomImage(mat[i], 0, 0, -1, 0, 0, 0, 0, 49290, 120, 120, sob[(skeyArea + i) * 4], AW_DROID[P.ix], 13 + i);
				}
				AW_PHASE[P.ix] = 256;
				break;
			case	256 :
				for (i = 0; i < 5; i++)
				{
					if (checkST(skeyArea + i))
					{
						if (i < 4)
							playSE(9);
						else
							playSE(6);
						dipaRet = i;
						skeyOverEnd(true);
						goto case 512;
					}
				}
				break;

			case	512 :
				// Declining takes back the gold given in initMutSel. Otherwise a type-2 request
				// with gold calls setArubaito(185) and saves. Keys 0 to 2 open a link built from
				// the message, and key 3 sends it by mail.
				if (dipaRet == 4)
				{
					if (AW_COUNT2[P.ix] > 0)
					{
						getGoldLim(-AW_COUNT2[P.ix]);
						OscHelper.saveRecord(true);
					}
				}
				else
				{
					if (AW_COUNT4[P.ix] == 2 && AW_COUNT2[P.ix] > 0)
					{
						setArubaito(185);
						OscHelper.saveRecord(true);
					}
					if (dipaRet < 3)
					{
						Application.OpenURL(GameSub.mutString(GameSub.getCallText(AW_STRING[P.ix][0], dipaRet), dipaRet));
					}
					else
					{
						MailTo("", "「たこやきコロタン　～秘密のレシピ～」",
								GameSub.getCallText(AW_STRING[P.ix][0], 3));
					}
				}
				killAct(P.ix);
				break;

			case	PHP_ACTEND :
				dipaAct = 0;
				break;
			}
		}
		else if (pmode == COMUSEQ_MAIN)
		{
			switch (ph)
			{
			case	0 :
				AW_ASTS[P.ix] |= AD_WANTEND;
				AW_DROID[P.ix] = new GameObject[1];

				// AW_COUNT4 is a delay in steps before connecting; 1 starts on the first step of
				// phase 256. A busy connection pushes the start back one step at a time.
				AW_COUNT3[P.ix] = 0;
				AW_COUNT4[P.ix] = 1;

				AW_PHASE[P.ix] = 128;
				goto case 128;
			case	128 :
				AW_SLAVE[P.ix] = 0;
				// Unless COSEQW_TRANS is set, a spinner is drawn and touch is blocked until the
				// connection finishes.
				if ((AW_CHSTS[P.ix] & COSEQW_TRANS) == 0)
				{
					drawComuKuru(AW_DROID[P.ix]);
					noTouch = true;
				}
				AW_PHASE[P.ix] = 256;
				break;

			case	256 :
				if (AW_COUNT4[P.ix] > 0)
				{
					if (--AW_COUNT4[P.ix] == 0)
					{
						if (ComuController.comuBusy)
							AW_COUNT4[P.ix] = 1;
						else
						{
							ComuController.ConnectStart(AW_COUNT2[P.ix]);
						}
					}
					actionComuKuru(AW_DROID[P.ix]);
					break;
				}
			
				actionComuKuru(AW_DROID[P.ix]);
				if (ComuController.comuBusy)
					break;
				if ((AW_CHSTS[P.ix] & COSEQW_TRANS) == 0)
				{
					killDroid(AW_DROID[P.ix]);
					noTouch = false;
				}

				// A positive result ends the act. -200 leads to the maintenance notice and -30 to
				// the registration notice. Any other result above -100, including 0, ends quietly;
				// -100 or below asks to retry. For example, -50 ends and -150 asks.
				if (ComuController.comuResult > 0)
				{
					killAct(P.ix);
					break;
				}
				if (ComuController.comuResult == -200)
					goto case	768;
				if (ComuController.comuResult == -30)
					goto case	1024;
					
				if (ComuController.comuResult > -100)
				{
					killAct(P.ix);
					break;
				}
				goto case 512;

			case	512 :
				mesBuffer = new string[3];
				mesBuffer[0] = "通信に失敗しました。\nやり直しますか？\n（いいえならアプリを終了します）";
				mesBuffer[1] = "はい";
				mesBuffer[2] = "いいえ";
				makePlaneSelect(mesBuffer, 320, 480, 9, 32, 32, 40, P.ix, 259);

				AW_PHASE[P.ix] = 528;
				break;

			case	528 :
				if (AW_SLAVE[P.ix] > 0)
					break;
				// Choice 1 retries after a delay of 90 steps; any other answer ends the app
				// through readyEnd.
				if (AW_SHARE[P.ix] == 1)
				{
					AW_COUNT4[P.ix] = 90;
					AW_PHASE[P.ix] = 128;
					break;
				}

				readyEnd();
				break;



			case	768 :
				mesBuffer = new string[2];
				// When matbox[5] is loaded, the extra blank lines leave room for its image above
				// the text.
				mesBuffer[0] = (matbox[5] != null ? "\n\n" : "") + "サーバーメンテナンスです。\n確認後にアプリを終了します。";
				mesBuffer[1] = "確認";
				makePlaneSelect(mesBuffer, 320, 480, 9, 32, 32, 40, P.ix, 259);

				driveAct(AW_SLAVE[P.ix]);
				if (matbox[5] != null)
				{
					ExGraph.drawZoomImage(matbox[5], 0, -126, -4, 920, 424, 104, 104, 49290, 104, 104, AW_DROID[AW_SLAVE[P.ix]][DOPA_OYA], AW_DROID[AW_SLAVE[P.ix]], 13);
				}

				AW_PHASE[P.ix] = 784;
				break;
			case	784 :
				if (AW_SLAVE[P.ix] > 0)
					break;
				readyEnd();
				break;


			case	1024 :
				mesBuffer = new string[2];
				mesBuffer[0] = "あなたのユーザー登録が\n無効になっています。\n確認後にアプリを終了します。";
				mesBuffer[1] = "確認";
				makePlaneSelect(mesBuffer, 320, 480, 9, 32, 32, 40, P.ix, 259);
				// The registration notice shares phase 784 with the maintenance notice: wait for
				// the dialog, then readyEnd.
				AW_PHASE[P.ix] = 784;
				break;

			case	PHP_ACTEND:
				coseqAct = 0;
				break;
			}
		}
		else if (pmode == COUT_MAIN)
		{
			// ax is the entry being prepared, cycled by phase 2048.
			int		ax = AW_COUNT1[P.ix];

			switch (ph)
			{
			case	0 :
				AW_DROID[P.ix] = new GameObject[1];
				AW_COUNT3[P.ix] = 0;
				AW_COUNT1[P.ix] = 0;
				AW_PHASE[P.ix] = 256;
				goto case 256;

			case	256 :
				ax = AW_COUNT1[P.ix];
				// An entry that is not ready resets the ready count and starts corocoroBox. Phase
				// 272 then waits for AW_SHARE to leave 0. Bit 16 of AW_MASTER shows the spinner,
				// drawn once. The character texture is used when the entry's character is 0 or
				// more.
				if (coutRet[ax] == 0)
				{
					AW_COUNT3[P.ix] = 0;
					AW_SHARE[P.ix] = 0;
					if ((AW_MASTER[P.ix] & 16) != 0 && AW_DROID[P.ix][0] == null)
					{
						drawComuKuru(AW_DROID[P.ix]);
					}
					StartCoroutine(corocoroBox(P.ix, AW_ARRAY[P.ix][ax * 6] >= 0));

					AW_PHASE[P.ix] = 272;
					break;
				}

				// An entry already ready counts toward the run of ready entries.
				AW_COUNT3[P.ix]++;
				goto case 2048;

			case	272 :
				if (AW_DROID[P.ix][0] != null)
					actionComuKuru(AW_DROID[P.ix]);
				if (AW_SHARE[P.ix] == 0)
					break;
				// A failure removes the spinner and asks to retry. A success marks coutRet and
				// moves on without counting, so the next pass counts it. With 3 entries loading in
				// turn, the count reaches 3 only on the second full pass.
				if (AW_SHARE[P.ix] < 0)
				{
					killDroid(AW_DROID[P.ix], 0, 1);
				}
				else
				{
					coutRet[ax] = 1;
					AW_PHASE[P.ix] = 2048;
					goto case 2048;
				}

				goto case 512;

			case	512 :
				AW_SLAVE[P.ix] = 0;
				mesBuffer = new string[3];
				mesBuffer[0] = "通信に失敗しました。\nやり直しますか？\n（いいえならアプリを終了します）";
				mesBuffer[1] = "はい";
				mesBuffer[2] = "いいえ";
				// Choice 1 retries the same entry from phase 256; any other answer removes the act
				// and calls readyEnd.
				makePlaneSelect(mesBuffer, 320, 480, 8, 32, 32, 40, P.ix, 257);

				AW_PHASE[P.ix] = 516;
				Debug.Log("ここ４");
				break;
			case	516 :
				if (AW_SLAVE[P.ix] > 0)
					break;
				if (AW_SHARE[P.ix] == 1)
					goto case	256;
				killAct(P.ix);
				readyEnd();
				break;

			case	2048 :
				// AW_COUNT1 cycles over the AW_COUNT2 entries. AW_COUNT3 counts entries already
				// done, and once all are done the actor ends unless bit 1 of AW_MASTER keeps it
				// alive.
				if (++AW_COUNT1[P.ix] >= AW_COUNT2[P.ix])
					AW_COUNT1[P.ix] = 0;
				AW_PHASE[P.ix] = 256;
				if (AW_COUNT3[P.ix] >= AW_COUNT2[P.ix])
				{
					if ((AW_MASTER[P.ix] & 1) == 0)
					{
						AW_DRORAY[P.ix] = null;
						killAct(P.ix);
					}
					break;
				}
				goto case 256;

			case	PHP_ACTEND:
				// coutAct is cleared when the act ends, whether it finished or was abandoned.
				coutAct = 0;
				break;
			}
		}
	}

	//**********************************************
	// ダイアログを作る。DIPAW_WIIN は先に影を落としてから本体（AW_CHRNO）に移る。
	// master が 0 なら dipaAct、そうでなければ AW_SLAVE[master] が本体を指し、
	// 結果は dipaRet か AW_SHARE[master] に入る。
	//**********************************************
	private int makeDia(int act, float x, float y, float z, float fsx, float fsy, float ch, int master, int f)
	{
		int ix = makeAct((f & DIPAW_WIIN) != 0 ? DIALOG_WIIN : act, 6, master);

		if (master > 0)
			AW_SLAVE[master] = ix;
		else
			dipaAct = ix;
		AW_CHRNO[ix] = act;
		ActorPosX[ix] = x;
		ActorPosY[ix] = y;
		AW_PZ[ix] = z;
		AW_SDX[ix] = fsx;
		AW_SDY[ix] = fsy;
		AW_ANGLE[ix] = ch;
		AW_CHSTS[ix] = f;
		// A caller that uses flag bit 65536 or the width override must set AW_COUNT1 or AW_DX
		// after this call, because both are cleared here.
		AW_DX[ix] = AW_COUNT1[ix] = 0;
		return ix;
	}

	// str[0] is the message (null for none), str[1..] the choices; the choice's index is reported.
	public void makePlaneSelect(string[] str, float x, float y, float z, float fsx, float fsy, float ch, int master, int f)
	{
		AW_STRING[makeDia(DIALOG_SELECT, x, y, z, fsx, fsy, ch, master, f)] = str;
	}

	// time: frames until it closes by itself; 0 or less never, and a negative time also closes on a tap.
	public void makePlaneDialog(string str, float x, float y, float z, float fsx, float fsy, float ch, int time, int master, int f)
	{
		int ix = makeDia(DIALOG_TIME, x, y, z, fsx, fsy, ch, master, f);

		AW_STRING[ix] = new string[] { str };
		AW_COUNT2[ix] = time;
	}

	/// <summary>
	/// Height of the last window made; drawDiaMidasi uses it to find that window's top edge.
	/// </summary>
	private float diaH;

	//**********************************************
	// ダイアログの枠。st は影（anc の DIPAW_SHADOW）、st+1 は中身の親になる窓（DOPA_OYA）、
	// type の bit 2, 4, 8 で st+2 内枠, st+3 しま模様, st+4 パネル。見出しは st+6 から。
	//**********************************************
	public void makeDiaWindow(int type, float x, float y, float z, float w, float h, GameObject[] droray, int st, int anc = 0)
	{
		diaH = h;
		if ((anc & DIPAW_SHADOW) != 0)
			ExGraph.makeShadow(0, 152, z + 2, droray, st);
		if ((type & 1) != 0)
			ExGraph.makeFreeWindow(DBOX_ND_ABACK, x, y, z, w, h, 0x808A, uicame, droray, st + DOPA_OYA);
		if ((type & 2) != 0)
			ExGraph.makeFreeWindow(DBOX_ND_BWAKU, x, y, z - .2f, w - 16, h - 16, 0x808A, uicame, droray, st + 2);
		if ((type & 4) != 0)
			ExGraph.makeFillWindow(FBOX_ND_ASIMA, -1, x, y, z - .1f, w - 24, h - 24, 0x808A, uicame, droray, st + 3);
		// The panel sits 24 px lower and is 120 px shorter than the window. Each layer gets its
		// own small z offset so that the layers stack in a fixed order.
		if ((type & 8) != 0)
			ExGraph.makeFreeWindow(DBOX_ND_PANEL, x, y + 24, z - .3f, w - 48, h - 120, 0x808A, uicame, droray, st + 4);
	}

	// The heading sits on the top edge of the window just made.
	public void drawDiaMidasi(string str, float fsx, float fsy, float ch, GameObject[] droray, int st)
	{
		ExGraph.getSizeString(str, fsx, fsy, ch, null);
		// The heading frame is the text size plus 96 by 32 px, placed under the window parent at
		// local Y -diaH/2, so it must follow makeDiaWindow for the same window.
		ExGraph.makeFreeWindow(DBOX_ND_MIDASI, 0, -diaH * .5f, -.5f, mesvec2.x + 96, mesvec2.y + 32, 0xC08A, droray[st + DOPA_OYA], droray, st + DOPA_MIDASI);
		ExGraph.drawText(str, 0, -diaH * .5f, -1, 0xC00A, fsx, fsy, ch, DIMO_WHITE, droray[st + DOPA_OYA], droray, st + DOPA_MIDASI + 1);
	}

	// The dialog closes its keys now and fades out as DIALOG_ERASE; dipaAct (or the master's
	// AW_SLAVE) clears when the fade ends.
	public void diaErase(int ix)
	{
		if ((AW_CHSTS[ix] & DIPAWS_SKEY) != 0)
			skeyOverEnd();
		OscHelper.killHamon();
		// The act becomes a DIALOG_ERASE act at phase 1 with AW_COUNT1 at 1, so the fade starts on
		// its next step.
		AW_ACTNO[ix] = DIALOG_ERASE;
		AW_COUNT1[ix] = 1;
		AW_PHASE[ix] = 1;
	}

	// type: 0 from the settings, 1 after the first entry, more after a restore.
	public void makeRecodeDialog(int type)
	{
		// type goes in as the master argument; phase 0 moves it out.
		dipaAct = makeAct(RECODE_MAIN, 6, type);
	}

	//**********************************************
	// 通信シーケンス（COMUSEQ_MAIN）。終われば coseqAct が 0 になる。
	//**********************************************
	public void makeComuSeq(int no)
	{
		// Any running sequence is removed first, and the new one then takes over coseqAct.
		killAct(coseqAct);
		coseqAct = makeAct(COMUSEQ_MAIN, 6, 0);
		AW_COUNT2[coseqAct] = no;
		AW_CHSTS[coseqAct] = 0;
	}

	private int vsbTime, vsbLim;
	private bool vsbTap;

	//**********************************************
	// 対戦の通信（CON_VSBAT）。str を窓に出して wait フレーム後に送る。
	// sw ならタップで、lim 秒たっても送れなければ co_Break であきらめる。
	//**********************************************
	public void initComuVSB(string str, int wait, bool sw, int lim)
	{
		ExGraph.resetDialog();
		ExGraph.getSizeString(str, 32, 32, 40, null);
		// The window is at least DEFD_WIDTH wide and is 80 px larger than the text both ways.
		makeDiaWindow(3, 320, 480, 20, Math.Max(DEFD_WIDTH, mesvec2.x + 80), mesvec2.y + 80, droDia, 0, DIPAW_SHADOW);
		ExGraph.setupWall(-1, 1, 0xe0a060);
		ExGraph.drawText(str, 320, 480, 17, 0x801A, 32, 40, DIMO_COLOR, droDia, DOPA_TEXT);
		droDiaIX = DOPA_TAP;
		vsbTime = wait;
		// lim is in seconds, counted at 60 steps each.
		vsbLim = lim * 60;
		vsbTap = sw;
		co_Break = false;
	}

	// True while the sequence runs; the result is in comuResult, or co_Break when given up.
	public bool moveComuSeq()
	{
		if (coseqAct > 0)
			return true;
		// vsbTime counts the wait down, and the sequence starts with no spinner once it drops
		// below 0. A wait of 30 starts on the 31st call. A tap (when allowed) or the end of the
		// limit during the wait sets co_Break instead. Once the sequence has ended, vsbTime stays
		// negative, so the next call resets the dialog and returns false.
		if (vsbTime >= 0)
		{
			if ((vsbTap && TAP_TON) || --vsbLim < 0)
				co_Break = true;
			else
			{
				if (--vsbTime < 0)
				{
					makeComuSeq(CON_VSBAT);
					AW_CHSTS[coseqAct] |= COSEQW_TRANS;
				}
				return true;
			}
		}
		ExGraph.resetDialog();
		return false;
	}

	// The spinner shown while connecting.
	public void drawComuKuru(GameObject[] droray, int st = 0)
	{
		ExGraph.drawZoomImage(matbox[1], 320, 480, 8, 694, 72, 152, 152, 0x808A, 152, 152, uicame, droray, st);
	}

	public void actionComuKuru(GameObject[] droray, int st = 0)
	{
		if (droray[st] != null)
			droray[st].transform.rotation = Quaternion.Euler(0, 0, -(dTiming * 6 % 360));
	}

	//**********************************************
	// コロの準備（COUT_MAIN）。vol 件を順に corocoroBox で用意し、coutRet[件] を 1 にする。
	// sw: bit 1 終わっても残す, bit 16 通信中のくるくるを出す。
	//**********************************************
	public void makeCoutAct(int vol, int sw)
	{
		killAct(coutAct);
		int ix = coutAct = makeAct(COUT_MAIN, 6, sw);

		AW_ASTS[ix] |= AD_WANTEND;
		AW_COUNT2[ix] = vol;
		// Each entry takes six ints; getABData fills them in afterwards. coutRet is cleared so
		// that every entry starts as not ready.
		AW_ARRAY[ix] = new int[vol * 6];
		fillArray(coutRet, 0);
	}

	// One entry of the COUT act: the character (-1 none), the texture slot, the skin, the scale in
	// percent, the costume and the flags.
	public void getABData(int no, int chr, int tex, int skin, int scale, int cos, int sw)
	{
		// Writes into the current coutAct's array, so it must follow makeCoutAct, with no below
		// vol.
		Array.Copy(new int[] { chr, tex, skin, scale, cos, sw }, 0, AW_ARRAY[coutAct], no * 6, 6);
	}

	// Readies the model (coutPrefab, "ase") and the entry's texture in coutTex; AW_SHARE says how
	// it went.
	public System.Collections.IEnumerator corocoroBox(int ix, bool sw)
	{
		int ax = AW_COUNT1[ix];
		int[] ab = AW_ARRAY[ix];

		// The entry index is read before the one-frame yield.
		yield return null;
		if (coutPrefab == null)
			coutPrefab = Resources.Load("prefab/metafab", typeof(GameObject)) as GameObject;
		// With sw the texture is picked by character and skin. Otherwise a system image is picked
		// by texture slot mod 3 plus 1; for example, slot 4 gives image 2.
		Texture2D t = Resources.Load(sw ? "Image/coro/coro" + ab[ax * 6] + "_" + ab[ax * 6 + 2] : "Image/system/corotan00" + (ab[ax * 6 + 1] % 3 + 1), typeof(Texture)) as Texture2D;
		coutTex[ax % 3] = t;
		AW_SHARE[ix] = coutPrefab != null && t != null ? 1 : -1;
	}

	//**********************************************
	// つぶやき（TUBUYAKI_MAIN）。type 0, 1 は共有先を選ぶ、2 はお礼つきのお願い。
	// gold は先に渡し（上限まで）、断られたら返してもらう。
	//**********************************************
	public void initMutSel(string str, int gold, int type)
	{
		int ix = dipaAct = makeAct(TUBUYAKI_MAIN, 6, 0);

		AW_STRING[ix] = new string[] { str };
		AW_COUNT4[ix] = type;
		// Only what fits under the limit is given, and so taken back.
		int g = decoInt(recordData[REC_GOLD]);
		getGoldLim(gold);
		// For example, offering 100 gold when only 40 more fit stores 40, and a refusal takes back
		// those 40.
		AW_COUNT2[ix] = decoInt(recordData[REC_GOLD]) - g;
	}

	//**********************************************
	// お知らせ（OSIRASE_MAIN）。md 0 はお知らせ、それ以外はコメント。
	// 見せるものがあれば true
	//**********************************************
	public bool initOsirase(int md)
	{
		int i = 0, n = GameSub.getNowMin();

		if (md == 0)
		{
			// Notices start at the first one within its time window and not yet read. Comments
			// start at 0, so they fail only when there are none.
			while (i < osiraseVolm && (osiraseStart[i] > n || osiraseEnd[i] < n || osiraseRead[i] != 0))
				i++;
		}
		if (i >= (md == 0 ? osiraseVolm : komesVolm))
			return false;
		dipaAct = makeAct(OSIRASE_MAIN, 6, 0);
		AW_COUNT1[dipaAct] = i;
		AW_COUNT2[dipaAct] = md;
		return true;
	}

	// A page holds 10 lines.
	public void splitOsirase(string str)
	{
		string[] ln = str.Split('\n');

		// The page count rounds up, so 23 lines give 3 pages with 3 lines on the last. An empty
		// string still gives one page.
		miniosiVolm = (ln.Length + 9) / 10;
		miniosi = new string[miniosiVolm];
		for (int i = 0; i < miniosiVolm; i++)
			miniosi[i] = string.Join("\n", ln, i * 10, Math.Min(10, ln.Length - i * 10));
	}

	public string makeGoldWarning()
	{
		return "GOLDは" + getGoldMax() + "GOLDまでしか\n持てないので、\nこえたぶんは受け取れません。";
	}
}

/// <summary>
/// The act procSub runs for. The screenshot save answers after procSub has returned, so the
/// callback keeps the act's index here.
/// </summary>
public class DialogContext
{
	public int ix;

	/// <summary>
	/// PluginUtility reports "1" when the image reached the gallery. AW_CHSTS stays 0 otherwise,
	/// which phase 2052 takes as a failed save.
	/// </summary>
	public void OnGotScreenShot(string code)
	{
		if (code == "1")
		{
			GameContext.AW_CHSTS[ix] = 1;
		}
	}
}
