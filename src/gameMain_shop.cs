/*
 * Runs the shop and gacha screens as a per-frame state machine. procShop receives an actor slot
 * ix, its mode pmode and its phase ph, does one step and moves AW_PHASE[ix] on, so a step that
 * returns early simply repeats on the next frame. The SHOP_MAIN, GSHOP_MAIN and REFRI_MAIN modes
 * share one phase table. The first two list items from server tables plus up to eight limited-time
 * slots kept in recordData, and GSHOP_MAIN buys through Store.Instance; REFRI_MAIN lists items
 * from recordData[REC_GUZAI..] and sells them. GACHA_MAIN draws prizes into recordData[17..19]
 * with counts in [20..22], animates them and hands out what fits. Lists are built by initGenList,
 * drawn row by row by shopBar and selected through shopHold and itemSelOn, which fill the selsh*
 * fields that the confirm and purchase phases read. bootShop starts an actor with shopBusy's high
 * byte set; the exit phases either clear that byte or switch the same actor to another mode by
 * rewriting AW_ACTNO and restarting at phase 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public partial class gameMain : GameContext {

	/// <summary>
	/// One step of the shop actor in slot ix; pmode picks the branch and ph the step. Any return
	/// before AW_PHASE[ix] changes leaves the phase as it is, so waits on loading, fades, dialogs
	/// (dipaAct) and communication (coseqAct) are done by returning until the condition clears.
	/// </summary>
	public void procShop( int ix, int pmode, int ph )
	{
		int i, cnt, id, va;
		// The three counter shops run through the same phases, and shopMode records which one is
		// open so that later phases and helpers such as shopBar and itemSelOn can branch on it.
		if( pmode == SHOP_MAIN || pmode == GSHOP_MAIN || pmode == REFRI_MAIN ){
			switch( ph ){
			case 0:
				AW_ASTS[ix] |= 64;
				shopMode = pmode;
				// SHOP_MAIN and REFRI_MAIN go straight to list building at phase 8; GSHOP_MAIN
				// first starts communication sequence 47 and is sent through phase 4 instead.
				AW_PHASE[ix] = 8;
				if( shopMode == SHOP_MAIN ){
					filoSetArray( RLT_SHOP );
				}else if( shopMode == GSHOP_MAIN ){
					makeComuSeq( 47 );
					filoSetArray( RLT_GSHOP );
					AW_PHASE[ix] = 4;
				}else{
					filoSetArray( RLT_REFRI );
				}
				OscHelper.makePipe ();
				break;
			case 4:
				// Phase 4 runs only after sequence 47 has finished (coseqAct back to 0), then
				// clears two holdVersion entries and starts a data update that phase 8 waits on.
				if( coseqAct > 0 ) return;
				holdVersion[8]	= 0;
				holdVersion[10]	= 0;
				OscHelper.initDataUpdate( "0000000080A000000000" );
				AW_PHASE[ix] = 8;
				break;
			case 8:
				// In GSHOP_MAIN the data update must be finished before the images are checked,
				// because the lists below read server tables.
				if( shopMode == GSHOP_MAIN && OscHelper.moveDataUpdate() ) return;
				if( !checkLoad() ) return;
				OscHelper.banOn();
				sshop_Change = false;
				CUB[CUB_SHOP] = 0;
				if( shopMode == SHOP_MAIN ){
					// The limited-time slots in recordData are brought up to date with the current
					// time before they are read, so an expired slot is never listed.
					fixGenShop();
					shopVolm = 0;
					// Each slot is four ints from REC_GENSHOP_BUF (type, item, remaining, end
					// minute); the gold shop takes only slots whose type is 0.
					if( recordData[REC_GENSHOP] > 0 ){
						for( i=0; i<recordData[REC_GENSHOP]; i++ ){
							if( recordData[REC_GENSHOP_BUF+i*4] != 0 ) continue;
							id = recordData[REC_GENSHOP_BUF+i*4+1];
							// For items that checkNewTaco accepts, the row is listed only once bit
							// 4+(id-280) of REC_GTAKOBIT is set; for id 281 that is bit 5, which
							// the gacha sets when such a recipe is first drawn.
							if( Character.checkNewTaco( id ) ){
								if( (recordData[REC_GTAKOBIT] & (0x01<<(4+id-280))) == 0 ) continue;
							}
							shopArray[shopVolm] = id;
							va = getItemPrice( id, 0 );
							// svgenSH_Idx[i] is the server row that fixGenShop stored for slot i.
							// A discount d gives (100-d)*va/100, so va 250 with d 20 becomes 200;
							// the integer division drops any fraction.
							if( svgenSH_Dis[svgenSH_Idx[i]] == 0 ){
								shopVArray[shopVolm] = va;
								// In shopAtr, bit 0x10000 marks a limited entry and keeps its slot
								// index in the low 16 bits, and bit 0x20000 marks a discounted
								// price; shopBar and phase 320 read these bits.
								shopAtr[shopVolm++] = 0x00010000 + i;
							}else{
								shopVArray[shopVolm] = (100-svgenSH_Dis[svgenSH_Idx[i]])*va/100;
								shopAtr[shopVolm++] = 0x00030000 + i;
							}
						}
					}
					// The limited entries come first, so AW_COUNT3 is both their count for the
					// greeting and the row where regular stock begins.
					AW_COUNT3[ix] = shopVolm;
					for( i=0; i<svnshopVolm; i++ ){
						id = svnshop_ID[i];
						shopArray[shopVolm] = id;
						va = getItemPrice( id, 0 );
						if( svnshop_Dis[i] == 0 ){
							shopVArray[shopVolm] = va;
							shopAtr[shopVolm++] = 0;
						}else{
							shopVArray[shopVolm] = (100-svnshop_Dis[i])*va/100;
							shopAtr[shopVolm++] = 0x00020000;
						}
					}
					// Finds the first row with an id from 512 to 767 as the target of jump key 4;
					// if there is none, i ends at shopVolm.
					for( i=0; i<shopVolm; i++ ){
						if( shopArray[i] >= 512 && shopArray[i] < 768 ) break;
					}
					// The jump row is clamped so the last page stays full: with 10 rows and a
					// match at row 8, i becomes 6. Lists under 5 rows always jump to 0.
					if( shopVolm < 5 ){
						i = 0;
					}else if( i > shopVolm-4 ){
						i = shopVolm-4;
						if( i < 0 ) i = 0;
					}
					AW_COUNT4[ix] = i;
					// When the shop was opened with sub value 1 through bootShop and shopTarget is
					// set, makeTGL is called with that target after the list is built.
					if( (shopBusy & 0x00FF) == 1 && shopTarget >= 0 ){
						makeTGL( shopTarget );
					}
				}else if( shopMode == GSHOP_MAIN ){
					fixGenShop();
					shopVolm = 0;
					if( recordData[REC_GENSHOP] > 0 ){
						for( i=0; i<recordData[REC_GENSHOP]; i++ ){
							// GSHOP_MAIN takes the slots with a nonzero type, the complement of
							// the gold shop's slots, and prices them with getItemPrice mode 2.
							if( recordData[REC_GENSHOP_BUF+i*4] == 0 ) continue;
							id = recordData[REC_GENSHOP_BUF+i*4+1];
							shopArray[shopVolm] = id;
							va = getItemPrice( id, 2 );
							if( svgenSH_Dis[svgenSH_Idx[i]] == 0 ){
								shopVArray[shopVolm] = va;
								shopAtr[shopVolm++] = 0x00010000 + i;
							}else{
								shopVArray[shopVolm] = (100-svgenSH_Dis[svgenSH_Idx[i]])*va/100;
								shopAtr[shopVolm++] = 0x00030000 + i;
							}
						}
					}
					// As in the gold shop, key 3 scrolls past the rotating entries.
					AW_COUNT3[ix] = shopVolm;
					for( i=0; i<svsshopVolm; i++ ){
						id = svsshop_ID[i];
						shopArray[shopVolm] = id;
						va = getItemPrice( id, 2 );
						if( svsshop_Dis[i] == 0 ){
							shopVArray[shopVolm] = va;
							shopAtr[shopVolm++] = 0;
						}else{
							shopVArray[shopVolm] = (100-svsshop_Dis[i])*va/100;
							shopAtr[shopVolm++] = 0x00020000;
						}
					}
					// Jump key 4 here targets the first id from 16 to 23. There is no clamping, so
					// with no match AW_COUNT4 equals shopVolm.
					for( i=0; i<shopVolm; i++ ){
						if( shopArray[i] >= 16 && shopArray[i] <= 23 ) break;
					}
					AW_COUNT4[ix] = i;
				}else{					// Refrigelator
					// REFRI_MAIN lists recordData directly: REC_ITEM_ALL rows of encoded ids at
					// REC_GUZAI. There are no limited rows, so key 3 jumps to the top.
					shopVolm = recordData[REC_ITEM_ALL];
					AW_COUNT3[ix] = 0;
					for( i=0; i<shopVolm; i++ ){
						if( decoInt(recordData[REC_GUZAI+i]) >= 768 ) break;
					}
					if( shopVolm < 5 ){
						i = 0;
					}else if( i > shopVolm-4 ){
						i = shopVolm-4;
						if( i < 0 ) i = 0;
					}
					AW_COUNT4[ix] = i;
				}
				// The full screen is built, then zdexStep1 counts down 50 frames of entry
				// animation in phase 16 under a fade-in; renTime is cleared so that phase can
				// delay its start.
				makeShopScreen( 0 );
				zdexStep1 = 50;
				AW_PHASE[ix] = 16;
				setFade( 1, -1, 0, -1 );
				renTime = 0;
				playBGM( BGM_SHOP, 0 );
				break;
			case 16:
				// Nothing moves until renTime reaches 10. Each frame then lowers zdexStep1 by one,
				// and every offset below is computed from it.
				if( renTime < 10 ) return;
				zdexStep1--;
				// The sign board (droBase[39]) moves only during the last 24 steps of the
				// countdown.
				if( zdexStep1 <= 23 ){
					overObjectPos( droBase[39], 6, 170.0f, 334.0f+GameSub.calVero( 1, 0.6f, zdexStep1-10 ), 0 );
					droBase[39].transform.rotation = Quaternion.Euler( 0, 0, -GameSub.calVero( -2, 0.7f, zdexStep1-4 ) );
				}
				overObjectPos( droBase[4], 6, GameSub.calVero( -2, 0.2f, zdexStep1-13, zdexStep2-8 )*0.25f, 312.0f+GameSub.calVero( -2, 0.2f, zdexStep1-3, zdexStep2 ), 0 );
				setSpriteSize( droBase[4], 640.0f-GameSub.calVero( -2, 0.2f, zdexStep1-13, zdexStep2-8 )*0.5f, 208.0f+GameSub.calVero( -2, 0.2f, zdexStep1-13, zdexStep2-8 )*1.5f );
				// Only min(barMax[0], barDMax[0]) rows have objects. Each one slides in with a
				// delay of 3 steps per row, so lower rows arrive later.
				if( barMax[0] < barDMax[0] ){
					cnt = barMax[0];
				}else{
					cnt = barDMax[0];
				}
				for( i=0; i<cnt; i++ ){
					overObjectPos( droBase[ (40+i) ], 2, 0, 524.0f+i*80+zdexPos1+GameSub.calVero( 0, 2, (zdexStep1-zdexStep2+i*3) ), 0 );
				}
				// When the countdown ends, the board is removed, the clerk greets with the number
				// of limited items, and the shop enters its idle phase 256.
				if( zdexStep1 <= 0 ){
					setOyakoDroid( null, 0, droBase, 5 );
					killDroid( droBase, 39, 1 );
					shopDefaultTalk( AW_COUNT3[ix], true );
					AW_PHASE[ix] = 256;
				}
				break;

			// Waits for the dialog actor to close, then moves one phase on and calls readyEnd.
			case 128:
				if( dipaAct > 0 ) return;
				AW_PHASE[ix]++;
				readyEnd ();
				break;

			// At the top of each idle frame, any pending log is sent with sequence 38 before input
			// is handled; otherwise control goes straight to the idle body at 268.
			case 256:
				if( checkKlog () ){
					createKlogSend( true );
					makeComuSeq( 38 );
					AW_PHASE[ix] = 258;
					break;
				}
				goto case 268;
			// The log is closed only if sequence 38 succeeded. Either way the phase returns to 256
			// and the idle body still runs on this frame.
			case 258:
				if( coseqAct > 0 ) return;
				if( ComuController.comuResult > 0 ){
					closeKlog( true );
				}
				AW_PHASE[ix] = 256;
				goto case 268;

			// Each idle frame checks for background purchases: lagBuy only triggers a save, while
			// a pending entry in phase 20 (index into outItem) takes over at phase 272.
			case 268:
				cnt = 0;
				if( Store.Instance.lagBuy() ) cnt++;
				if( (outItem=OscHelper.checkSibPhase(20)) >= 0 ){
					OscHelper.saveKakin ();
					AW_PHASE[ix] = 272;
					break;
				}else if( cnt > 0 ){
					OscHelper.saveKakin ();
				}
				// When drawTalk returns true, talkType (set by talkTenin's last argument) decides
				// what follows: types 2 and 3 clear the current selection, 0 and 1 keep it.
				if( drawTalk( TAP_UP, droBase, 5, GameSub.ANITBL_SHOP ) ){
					switch( talkType ){
					case 0:
					case 1:
						break;
					case 2:
					case 3:
						cancelShopHold();
						break;
					}
				}
				// Keys 0 to 5 are tested in order, and the first one pressed is handled and ends
				// the frame.
				for( i=0; i<6; i++ ){
					if( checkST(i) ){
						safeMemory(200);
						switch( i ){
						case 0:
							playSE( 6, 0 );
							// With a row held and an item selected, key 0 only drops the
							// selection; with nothing selected it says goodbye and starts the
							// 60-frame exit at phase 1024.
							if( barHold[0] >= 0 && selshItem >= 0 ){
								skeyAgain (0);
								cancelShopHold();
								return;
							}
							itemSelOff( false );
							if( shopMode != REFRI_MAIN ){
								talkTenin( "また、ご来店ください。", 1, 0 );
							}else{
								talkTenin( "ご用の時は、またどうぞ。", 1, 0 );
							}
							AW_COUNT0[ix] = 60;
							AW_PHASE[ix]  = 1024;
							return;
						case 1:case 2:
							playSE( 9, 0 );
							// softData for the pressed key picks the target shop: 67 leads through
							// 4096 to SHOP_MAIN, 68 through 4112 to GSHOP_MAIN, and anything else
							// through 4128 to REFRI_MAIN.
							switch( softData[i] ){
							case 67:
								AW_PHASE[ix] = 4096;
								return;
							case 68:
								AW_PHASE[ix] = 4112;
								return;
							default:
								AW_PHASE[ix] = 4128;
								return;
							}
						case 3:
							skeyAgain(3);
							playSE( 23, 1 );
							// The target scroll is the row times the 80-pixel row pitch, made
							// negative. Phase 512 eases toward it, and noTouch blocks list touches
							// until it arrives.
							AW_SCY[ix] = -AW_COUNT3[ix]*80.0f;
							AW_PHASE[ix] = 512;
							noTouch = true;
							return;
						case 4:
							playSE( 23, 1 );
							skeyAgain(4);
							AW_SCY[ix] = -AW_COUNT4[ix]*80.0f;
							AW_PHASE[ix] = 512;
							noTouch = true;
							return;
						case 5:
							// Key 5 opens the buy or sell confirmation. Keys 0 to 4 are removed
							// and yes and no go on keys 8 and 9, so phase 320 sees only those two.
							if( shopMode != REFRI_MAIN ){
								playSE( 9, 0 );
								itemSelOff( false );
								// While getVersion[52] is 178 or less, GSHOP_MAIN refuses to sell;
								// the selection is kept, unlike in the child-lock case that
								// follows.
								if( shopMode == GSHOP_MAIN && getVersion[52] <= 178 ){
									talkTenin( "お店の都合で大変申し訳ありませんが\n現在、販売を見合わせております。\n早急に再開の準備をしておりますので、\n今しばらくお待ちください。", 1, 0 );
									return;
								}else if( shopMode == GSHOP_MAIN && SEB[17] != 0 ){
									cancelShopHold();
									talkTenin( "チャイルドロックがかかっています！\n20才以上の方は、キッチンの中の\n設定からチャイルドロックをOFFに\nしてください。", 1, 0 );
									return;
								}
								talkTenin( getStringItemBuy( selshItem, selshVolm, selshAll ), 1, 0 );
								skeySet( 0, 0 );
								skeySet( 1, 0 );
								skeySet( 2, 0 );
								skeySet( 3, 0 );
								skeySet( 4, 0 );
								skeySetM( 8, 66, "はい", 32.0f, 32.0f, 0x00804000, 0x8060 );
								skeySetM( 9, 66, "いいえ", 32.0f, 32.0f, 0x00804000, 0x8060 );
								AW_PHASE[ix] = 320;
							}else{
								playSE( 9, 0 );
								itemSelOff( false );
								talkTenin( getStringItemSell( selshItem, selshVolm, selshAll ), 1, 0 );
								skeySet( 0, 0 );
								skeySet( 1, 0 );
								skeySet( 2, 0 );
								skeySet( 3, 0 );
								skeySet( 4, 0 );
								skeySetM( 8, 66, "はい", 32.0f, 32.0f, 0x00804000, 0x8060 );
								skeySetM( 9, 66, "いいえ", 32.0f, 32.0f, 0x00804000, 0x8060 );
								AW_PHASE[ix] = 320;
							}
							return;
						}
					}
				}
				// The quantity keys work only when an item is selected, can be stacked and can be
				// taken more than once.
				if( selshItem >= 0 && selshStack > 0 && selshMax > 1 ){
					if( checkST(6) ){
						// A tap steps the quantity and wraps: with selshMax 5, minus from 1 gives
						// 5 and plus from 5 gives 1. Taps are ignored while selshReptF shows an
						// auto-repeat has run.
						if( selshReptF == 0 ){
							playSE( 7, 1 );
							if( (--selshVolm) == 0 ){
								selshVolm = selshMax;
							}
							drawBuyVolm( true );
						}
					}else if( checkST(7) ){
						if( selshReptF == 0 ){
							playSE( 7, 1 );
							if( (++selshVolm) == selshMax+1 ){
								selshVolm = 1;
							}
							drawBuyVolm( true );
						}
						selshRept = 0;
						selshReptF = 0;
					}else{
						// Holding a key arms selshRept at 42 frames and counts it down; at 0 it
						// steps once and re-arms at 5, so the value repeats every 5 frames. Held
						// steps stop at 1 and selshMax without wrapping, and both keys share one
						// counter.
						int f;
						f = 0;
						if( ON_SOFT[6] ){
							f++;
							if( selshRept <= 0 ){
								selshRept = 0x002A;
							}else if( (--selshRept) == 0 ){
								selshReptF = 1;
								selshRept = 0x0005;
								if( selshVolm > 1 ){
									playSE( 7, 1 );
									selshVolm--;
									drawBuyVolm( true );
								}
							}
						}else{
							skeyAgain(6);
						}
						if( ON_SOFT[7] ){
							f += 2;
							if( selshRept <= 0 ){
								selshRept = 0x002A;
							}else if( (--selshRept) == 0 ){
								selshReptF = 1;
								selshRept = 0x0005;
								if( selshVolm < selshMax ){
									playSE( 7, 1 );
									selshVolm++;
									drawBuyVolm( true );
								}
							}
						}else{
							skeyAgain(7);
						}
						// With neither key held, the repeat state is cleared so the next hold
						// starts with the full 42-frame delay.
						if( f == 0 ){
							selshRept = 0;
							selshReptF = 0;
						}
					}
				}
				// The list panel is updated on every idle frame in which no key ended the frame
				// early.
				OscHelper.moveMegaPanel( 0 );
				OscHelper.moveGenList( 0, true );
				break;

			// Resends a background purchase found at phase 268. Each pending entry takes 10 ints
			// in sitBuffer; fields 2 and 4 are sent with a count of 1 through sequence 21.
			case 272:
				sndBuffer[0] = sitBuffer[outItem*10+2];
				sndBuffer[1] = 1;
				sndBuffer[2] = sitBuffer[outItem*10+4];
				makeComuSeq( 21 );
				AW_PHASE[ix] = 274;
				break;
			// If sequence 21 succeeds, the entry's field 0 is set to 0x1e and saved. If it fails,
			// the entry is deleted and the shop goes back to idle without granting anything.
			case 274:
				if( coseqAct > 0 ) return;
				if( ComuController.comuResult > 0 ){
					sitBuffer[outItem*10+0] = 0x1e;
					OscHelper.saveKakin ();
				}else{
					OscHelper.delSib( outItem );
					OscHelper.saveKakin ();
					cancelShopHold();
					AW_PHASE[ix] = 256;
					return;
				}
				// If the item does not fit, the entry is left where it is and the player is told
				// it will be added later; only phase 278 moves it in with transSit.
				if( (va=checkHaveSpace( sitBuffer[outItem*10+2] )) <= 0 ){
					mesBuffer = new string[2];
					mesBuffer[0] = getItemName(sndBuffer[0])+"を\n購入できましたが持ち物が\nいっぱいです。空きが\nできた時に追加されます。";
					mesBuffer[1] = "確認";
					GameMain.makePlaneSelect( mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256 );
					AW_PHASE[ix] = 276;
				}else{
					mesBuffer = new string[2];
					mesBuffer[0] = getItemName(sndBuffer[0])+"を\n購入できました。";
					mesBuffer[1] = "確認";
					GameMain.makePlaneSelect( mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256 );
					AW_PHASE[ix] = 278;
				}
				break;

			// Drops the selection and resumes idle on this same frame by jumping to 256.
			case 276:
				if( dipaAct > 0 ) return;
				cancelShopHold();
				AW_PHASE[ix] = 256;
				goto case 256;

			// Moves the bought entry into the inventory, then redraws money and saves before going
			// back to idle.
			case 278:
				if( dipaAct > 0 ) return;
				OscHelper.transSit (outItem);
				drawMoneyShop();
				OscHelper.saveRecord( true );
				cancelShopHold();
				AW_PHASE[ix] = 256;
				goto case 256;

			// Phase 320 waits for yes (key 8) or no (key 9) while the clerk's text keeps playing.
			case 320:
				drawTalk( TAP_UP, droBase, 5, GameSub.ANITBL_SHOP );
				if( checkST(8) ){		// Hai
					if( shopMode != REFRI_MAIN ){
						skeyReset();
						// A limited entry whose end minute is already past when yes is pressed is
						// refused, and the list is rebuilt so the stale row goes away.
						if( (shopAtr[barHold[0]] & 0x00010000) != 0 && recordData[REC_GENSHOP_BUF+(shopAtr[barHold[0]]&0xFFFF)*4+3] < GameSub.getNowMin() ){
							playSE( 9, 1 );
							if( barManag[0][barHold[0]%barDMax[0]] == barHold[0] ) barManag[0][barHold[0]%barDMax[0]] = -1;
							barHold[0] = -1;
							talkTenin( "もう買えません。\n販売期間が終わってしまいました。", 1, 2 );
							makeShopScreen( 1 );
							AW_PHASE[ix] = 256;
							return;
						}
						// Free space is recorded before the purchase so that phase 384 can tell
						// whether this purchase used up the last of it.
						AW_COUNT0[ix] = checkCatSpace();
						// The gold shop grants at once through 384; GSHOP_MAIN must first go
						// through the store purchase at 336.
						if( pmode != GSHOP_MAIN ){
							goto case 384;
						}
						goto case 336;
					}else{
						// In REFRI_MAIN, yes sells selshVolm of the held row.
						playSE( 21, 1 );
						skeyReset();
						// goldBreak is taken from getGoldLim before the sale and decides whether
						// the gold warning dialog follows.
						goldBreak = getGoldLim( selshAll );
						cnt = decoCS( barVArray[0][barVPlus[0]+barHold[0]] );
						// If the sale takes the whole stack, the row is deleted and the list
						// rebuilt at the same scroll. Otherwise the row's encoded count is
						// rewritten: 7 held and 3 sold leaves 4.
						i = cnt-selshVolm;
						if( (i) == 0 ){
							delGuzai( barPlus[0]+barHold[0] );
							OscHelper.transSit ();
							shopVolm = recordData[REC_ITEM_ALL];
							initShopList( 1 );
						}else{
							barVArray[0][barVPlus[0]+barHold[0]] = encoCS(i);
							if( barManag[0][barHold[0]%barDMax[0]] == barHold[0] ) barManag[0][barHold[0]%barDMax[0]] = -1;
							barHold[0] = -1;
						}
						OscHelper.saveRecord( true );
						makeShopScreen( 1 );
						talkTenin( "ありがとうございました！", 2, 2 );
						// With goldBreak set, the warning dialog opens and phase 328 waits for it
						// before returning to idle.
						if( goldBreak ){
							goldBreak = false;
							makePlaneDialog( makeGoldWarning(), 320, 480, 20, 32, 32, 40, -1, 0, 0x00000902 );
							AW_PHASE[ix] = 328;
						}else{
							AW_PHASE[ix] = 256;
						}
					}
				}else if( checkST(9) ){
					playSE( 6, 0 );
					makeShopScreen(1);
					itemSelOn( barHold[0], selshItem, false );
					AW_PHASE[ix] = 256;
				}
				break;
			// After the thanks line ends, one tutorial message is picked by whether REC_ITEM_MAX
			// has reached SOUKO_MAX; each first-time message sets its hint bit so it appears only
			// once.
			case 322:
				if( drawTalk( TAP_UP, droBase, 5, GameSub.ANITBL_SHOP ) ){
					if( recordData[REC_ITEM_MAX]>=SOUKO_MAX ){
						if( (recordData[REC_HINTBIT]&(1<<BIT_HINT_FULLDM)) == 0 ){
							recordData[REC_HINTBIT] |= (1<<BIT_HINT_FULLDM);
							TutorialFix.setTutoMes( null, 35, -1, 260 );
						}else{
							TutorialFix.setTutoMes( null, 28, -1, 260 );
						}
					}else{
						if( (recordData[REC_HINTBIT]&0x2000) == 0 ){
							recordData[REC_HINTBIT] |= 0x2000;
							TutorialFix.setTutoMes( null, 34, -1, 260 );
						}else{
							TutorialFix.setTutoMes( null, 28, -1, 260 );
						}
					}
					AW_PHASE[ix]++;
				}
				break;
			// Idle resumes once the tutorial message is closed.
			case 323:
				if( tutoStop ) return;
				goto case 256;


			case 328:
				if( dipaAct > 0 ) return;
				AW_PHASE[ix] = 256;
				break;

			case 336:
				// The restore token does not buy anything through Store.Buy; it runs the restore
				// wait and finishes at phase 416.
				if( selshItem == ITEM_RESTORE ){			// リストアトークン
					initBuySeq( "リストア処理中です\nしばらくお待ちください", 260, 1 );
					AW_PHASE[ix] = 416;
				}else{
					// Buying is refused while two or more entries are pending in sibVolm or two or
					// more Store.Buy calls are in flight in buyLife.
					if( sibVolm >= 2 || buyLife >= 2 ){
						mesBuffer = new string[2];
						mesBuffer[1] = "確認";
						mesBuffer[0] = "購入処理が終わっていない\nアイテムが多量にあるため\n新たな購入ができません。";
						GameMain.makePlaneSelect( mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256 );
						AW_PHASE[ix] = 352;
					}else{
						// The item is reported through sequence 20 before the store purchase
						// starts.
						sndBuffer[0] = selshItem;
						sndBuffer[1] = 1;
						makeComuSeq( 20 );
						AW_PHASE[ix] = 338;
					}
				}
				break;
			// A failed sequence 20 aborts to 368 without buying.
			case 338:
				if( coseqAct > 0 ) return;
				if( ComuController.comuResult < 0 ){
					goto case 368;
				}
				// From here the purchase counts as started: sshop_Change makes leaving GSHOP_MAIN
				// send sequence 23, and selshSit keeps the item id used to find the pending entry.
				sshop_Change = true;
				selshSit = selshItem;
				initBuySeq( "購入処理中です\nしばらくお待ちください", 260, 0 );
				AW_PHASE[ix] = 340;
				break;
			// moveBuySeq holds this phase while the store call runs. A result of 0 means the
			// 3600-frame wait ran out, and the player is told the purchase is still in progress.
			case 340:
				if( moveBuySeq() ) return;
				if( sshop_Result != 0 ){
					sndBuffer[0] = selshItem;
					sndBuffer[1] = 1;
					// On success the pending entry for selshSit in phase 20 is looked up and its
					// field 4 is sent with sequence 21; on failure rcvTID is sent with sequence
					// 22.
					if( sshop_Result > 0 ){
						AW_COUNT1[ix] = OscHelper.checkSibPhase( selshSit, 20 );
						sndBuffer[2] = sitBuffer[AW_COUNT1[ix]*10+4];
					}else{
						sndBuffer[2] = rcvTID;
					}
					makeComuSeq( sshop_Result>0 ? 21 : 22 );
					AW_PHASE[ix] = 344;
				}else{
					// On time-out nothing is granted or deleted here; the pending entry can be
					// picked up later by the idle check at 268.
					mesBuffer = new string[2];
					mesBuffer[0] = getItemName(selshItem)+"の\n購入はもう少し時間が\nかかりそうです。";
					mesBuffer[1] = "確認";
					GameMain.makePlaneSelect( mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256 );
					AW_PHASE[ix] = 352;
				}
				break;
			// Waits until the sequence finishes and leaves a nonzero result.
			case 344:
				if( coseqAct > 0 ) return;
				// A result of 0 keeps waiting.
				if( ComuController.comuResult == 0 ) return;
				mesBuffer = new string[2];
				mesBuffer[1] = "確認";
				// Success moves the entry to phase 30. Result -22 deletes it as not bought. Any
				// other error clears sshop_Result and leaves the entry as it is.
				if( sshop_Result > 0 ){
					if( ComuController.comuResult > 0 ){
						mesBuffer[0] = getItemName(selshItem)+"を\n購入できました。";
						OscHelper.setSibPhase( AW_COUNT1[ix], 30 );
						OscHelper.saveKakin ();
					}else if( ComuController.comuResult == -22 ){
						mesBuffer[0] = getItemName(selshItem)+"を\n購入できませんでした。";
						sshop_Result = 0;
						OscHelper.delSib( AW_COUNT1[ix] );
						OscHelper.saveKakin ();
					}else{
						mesBuffer[0] = getItemName(selshItem)+"を\n通信エラーのため\n購入できません。";
						sshop_Result = 0;
					}
				}else{
					mesBuffer[0] = getItemName(selshItem)+"を\n購入できませんでした。";
				}
				GameMain.makePlaneSelect( mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256 );
				AW_PHASE[ix] = 348;
				break;

			// After the message closes, a success deletes the pending entry and grants the item
			// through 384; anything else only clears the selection at 368.
			case 348:
				if( dipaAct > 0 ) return;
				if( sshop_Result > 0 ){
					OscHelper.delSib( AW_COUNT1[ix] );
					goto case 384;
				}else{
					goto case 368;
				}

			case 352:
				if( dipaAct > 0 ) return;
				goto case 368;

			// Releases the held row's object slot only if the slot still maps to that row, so a
			// row that has been scrolled and reused is not cleared.
			case 368:
				if( barHold[0] >= 0 ){
					if( barManag[0][barHold[0]%barDMax[0]] == barHold[0] ) barManag[0][barHold[0]%barDMax[0]] = -1;
					barHold[0] = -1;
				}
				cancelShopHold();
				makeShopScreen(1);
				AW_PHASE[ix] = 256;
				break;

			// Shared grant step for the gold shop and successful GSHOP_MAIN purchases: the item is
			// given first, and gold is deducted and logged only in SHOP_MAIN.
			case 384:							// 購入OK時の処理
				playSE( 21, 1 );
				getItem( selshItem, selshVolm );
				if( pmode == SHOP_MAIN ){
					logGold( 10, selshItem, selshPrice, selshVolm );
					getGold(-selshAll);
				}
				// For a limited entry, the slot's remaining count goes down by the quantity and
				// never below 0.
				if( (shopAtr[barHold[0]] & 0x00010000) != 0 ){
					i = shopAtr[barHold[0]] & 0xFFFF;
					if( (recordData[REC_GENSHOP_BUF+i*4+2] -= selshVolm) < 0 ) recordData[REC_GENSHOP_BUF+i*4+2] = 0;
				}
				OscHelper.saveRecord( true );
				talkTenin( "ありがとうございました！", 2, 2 );
				makeShopScreen(1);
				if( barManag[0][barHold[0]%barDMax[0]] == barHold[0] ) barManag[0][barHold[0]%barDMax[0]] = -1;
				barHold[0] = -1;
				// If the item id is 256 or above, there was space before and checkCatSpace is now
				// 0, the hint phase 322 follows the thanks.
				if( (selshItem>>8) > 0 && AW_COUNT0[ix] > 0 && checkCatSpace() == 0 ){
					AW_PHASE[ix] = 322;
				}else{
					AW_PHASE[ix] = 256;
				}
				break;

			// A restore runs through the same wait as a purchase.
			case 416:				// リストア完了
				if( moveBuySeq() ) return;
				if( sshop_Result > 0 ){
					if( restoreVolm > 0 ){
						// The capacity rebuilt from restoreVolm is FIRST_SOUKO plus ADD_SOUKO per
						// count. It only ever raises REC_ITEM_MAX and never lowers it.
						i = restoreVolm*ADD_SOUKO+FIRST_SOUKO;
						if( recordData[REC_ITEM_MAX] < i ){
							recordData[REC_ITEM_MAX] = i;
							OscHelper.saveRecord(true);
						}
					}
					mesBuffer = new string[2];
					mesBuffer[1] = "確認";
					mesBuffer[0] = "リストアが完了しました。";
					GameMain.makePlaneSelect( mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256 );
					AW_PHASE[ix] = 352;
				}else{
					mesBuffer = new string[2];
					mesBuffer[1] = "確認";
					mesBuffer[0] = "リストアに失敗しました。";
					GameMain.makePlaneSelect( mesBuffer, 320, 480, 20, 32, 32, 40, 0, 256 );
					AW_PHASE[ix] = 352;
				}
				break;


			// Converts the scroll distance into a frame count, measured from whichever side
			// megaY[0] is on.
			case 512:
				if( AW_SCY[ix] <= megaY[0] ) zdexStep1 = GameSub.calVeroTime( megaY[0]-AW_SCY[ix], -4, 2 );
				else							zdexStep1 = GameSub.calVeroTime( AW_SCY[ix]-megaY[0], -4, 2 );
				AW_PHASE[ix]++;
				goto case 513;
			case 513:
				// megaY eases onto the target from the same side, and snaps exactly onto it once
				// the count is used up.
				if( zdexStep1 > 0 ){
					if( AW_SCY[ix] <= megaY[0] ) megaY[0] = AW_SCY[ix]+GameSub.calVero( 4, 2, --zdexStep1 );
					else							megaY[0] = AW_SCY[ix]-GameSub.calVero( 4, 2, --zdexStep1 );
				}else{
					megaY[0] = AW_SCY[ix];
				}
				OscHelper.moveGenList( 0, false );
				// Touches come back only when the scroll has finished.
				if( zdexStep1 == 0 ){
					noTouch = false;
					AW_PHASE[ix] = 256;
				}
				break;

			// Counts down the 60 frames of farewell talk set by key 0.
			case 1024:
				drawTalk( TAP_UP, droBase, 5, GameSub.ANITBL_SHOP );
				if( (--AW_COUNT0[ix]) <= 0 ){
					// If a store purchase was started in GSHOP_MAIN, leaving first stamps
					// recordData[13] with the current minute, sends the decoded REC_KHAPPY value,
					// resets it to an encoded 0, saves, and waits at 1040 for sequence 23.
					if( shopMode == GSHOP_MAIN && sshop_Change ){
						recordData[13] = GameSub.getNowMin();
						sndBuffer[0] = decoInt( recordData[REC_KHAPPY] );
						recordData[REC_KHAPPY] = encoInt(0);
						OscHelper.saveRecord( true );
						makeComuSeq( 23 );
						AW_PHASE[ix] = 1040;
						break;
					}else{
						OscHelper.saveRecord( true );
						setFade( 129, 256, 0, -1 );
						AW_PHASE[ix]++;
					}
				}
				break;
			case 1025:
				drawTalk( TAP_UP, droBase, 5, GameSub.ANITBL_SHOP );
				if( !checkFade(true) ) return;
				// High byte 0x0100 of shopBusy means the shop was opened by bootShop and leaving ends
				// it; 0x0200 (entered from the prize machine) goes back there and sets 0x0100.
				i = shopBusy&0xFF00;
				if( i == 0x0100 ){
					seniFix( false, true, true );
					shopBusy &= 0x00FF;
					safeMemory(200);
					killAct(ix);
				}else{
					seniFix( false, true, false );
					// Going back to the gacha reuses this actor: its mode number becomes
					// GACHA_MAIN and it restarts at phase 0, so the next call takes the gacha
					// branch.
					AW_ACTNO[ix] = shopMode = GACHA_MAIN;
					shopBusy = (shopBusy&0x00FF)+0x0100;
					AW_PHASE[ix] = 0;
					safeMemory(200);
				}
				break;
			case 1040:
				drawTalk( TAP_UP, droBase, 5, GameSub.ANITBL_SHOP );
				if( coseqAct > 0 ) return;
				if( ComuController.comuResult == 0 ) return;
				setFade( 129, 256, 0, -1 );
				AW_PHASE[ix] = 1025;
				break;

			// Switching shops follows the same steps as leaving, but the phase keeps the target:
			// +128 waits for sequence 23 and +256 waits for the fade.
			case 4096:
			case 4112:
			case 4128:
				if( shopMode == GSHOP_MAIN && sshop_Change ){
					recordData[13] = GameSub.getNowMin();
					sndBuffer[0] = decoInt( recordData[REC_KHAPPY] );
					recordData[REC_KHAPPY] = encoInt(0);
					OscHelper.saveRecord( true );
					makeComuSeq( 23 );
					// For example, 4112 becomes 4240 here and then 4368, which reopens as
					// GSHOP_MAIN.
					AW_PHASE[ix] = ph + 128;
				}else{
					OscHelper.saveRecord( true );
					setFade( 129, 256, 0, -1 );
					AW_PHASE[ix] = ph + 256;
				}
				break;
			// Once sequence 23 has a result, the fade starts and the phase moves another 128 on.
			case 4224:
			case 4240:
			case 4256:
				drawTalk( TAP_UP, droBase, 5, GameSub.ANITBL_SHOP );
				if( coseqAct > 0 ) return;
				if( ComuController.comuResult == 0 ) return;
				setFade( 129, 256, 0, -1 );
				AW_PHASE[ix] = ph + 128;
				break;
			// After the fade, the screen is torn down and the same actor restarts at phase 0 in
			// the shop chosen by the phase value.
			case 4352:
			case 4368:
			case 4384:
				drawTalk( TAP_UP, droBase, 5, GameSub.ANITBL_SHOP );
				if( !checkFade( true ) ) return;
				seniFix( false, true, false );
				AW_PHASE[ix] = 0;
				safeMemory(200);
				AW_ACTNO[ix] = shopMode = ( ph == 4352 ? SHOP_MAIN : ( ph == 4368 ? GSHOP_MAIN : REFRI_MAIN ) );
				break;
			}
		}else if( pmode == GACHA_MAIN ){
			// Once the gacha is idle (gbanPhase set), the banner above the machine runs on every
			// frame, whatever the phase.
			if( ph>0 && gbanPhase > 0 ) actionGban();
			switch( ph ){
			case 0:
				// Bit 0x0004 of CUB[CUB_GACHA] selects the recipe machine. The starting banner is
				// picked at random from that machine's banner count.
				if( (CUB[CUB_GACHA]&0x0004) == 0 ){
					gbanner = makeRandomInt( getVersion[16]+(isKakera()?1:0) );
				}else{
					gbanner = makeRandomInt( getVersion[17] );
				}
				countCheck = 0;
				gbanPhase = 0;
				AW_ASTS[ix] |= 64;
				filoSetArray( RLT_GACHA );
				OscHelper.makePipe ();
				AW_PHASE[ix]++;
				break;
			case 1:
				if( !checkLoad() ) return;
				OscHelper.banOn();
				makeGachaScreen( ix );
				setFade( 1, 512, 0, -1 );
				playBGM( BGM_SHOP, 0 );
				renTime = 0;
				// AW_DIST is the height the board descends to: 360 for the normal machine and 420
				// for the recipe machine.
				AW_DIST[ix] = (CUB[CUB_GACHA]&0x0004)==0?360:420;
				AW_COUNT2[ix] = 0;
				// AW_COUNT3 is the number of frames the machine takes to rise from 1200 below its
				// rest position.
				AW_COUNT3[ix] = GameSub.calVeroTime( 1200, -12, 4 );
				AW_PHASE[ix] = 16;
				break;
			case 16:
				if( renTime < 5 ) return;
				actionKanban( ix );
				if( AW_COUNT3[ix]>0 ) overObjectPos( droBase[19], 2, 0, GameSub.calVero( -12, 4, --AW_COUNT3[ix] )+GMACHINE_Y, 0 );
				// Input starts only when the machine has arrived and the board has settled, which
				// actionKanban signals by bringing AW_COUNT2 to 3.
				if( AW_COUNT3[ix]==0 && AW_COUNT2[ix]==3 ){
					if( CUB[CUB_GACHA] >= 0x0004 ){
						countCheck = 0;
						drawOnYoga();
					}
					gbanPhase = 256;
					// Prizes left over from the previous play are handed out before anything else.
					if( recordData[REC_GBUFFER] > 0 ){
						AW_PHASE[ix] = 2048;
					}else{
						setGachaKey();
						AW_PHASE[ix] = 32;
					}
				}
				break;
			case 32:
				// Before input is handled, any pending log is sent, in the same pattern as shop
				// phases 256 and 258.
				if( checkKlog () ){
					createKlogSend( true );
					makeComuSeq( 38 );
					AW_PHASE[ix] = 48;
					break;
				}
				goto case 64;
			case 48:
				if( coseqAct > 0 ) return;
				if( ComuController.comuResult > 0 ){
					closeKlog( true );
				}
				AW_PHASE[ix] = 32;
				goto case 64;
			case 64:
				// vive offset nudges the two switch keys as one unit.
				cnt = vive( 20, 1 );
				OscHelper.offsetSkey( 7, 2, 0, -cnt, 0 );
				OscHelper.offsetSkey( 8, 2, 0, -cnt, 0 );
				if( CUB[CUB_GACHA] >= 0x0004 ){
					// In recipe mode the display is redrawn every 1201 frames.
					if( ++countCheck > 1200 ){
						countCheck = 0;
						drawOnYoga();
					}
				}
				if( tutoStop ) return;
				// Key 0 leaves through 128. Keys 1 and 2 switch to a shop through 0x1000 and
				// 0x1010, which phase 4096/4112 turns into REFRI_MAIN and GSHOP_MAIN.
				if( checkST( 0 ) ){
					playSE( 6, 0 );
					setFade( 129, 256, 0, -1 );
					offGban();
					AW_PHASE[ix] = 128;
				}else if( checkST( 1 ) ){
					playSE( 9, 0 );
					setFade( 129, 256, 0, -1 );
					offGban();
					AW_PHASE[ix] = 0x1000;
				}else if( checkST( 2 ) ){
					playSE( 9, 0 );
					setFade( 129, 256, 0, -1 );
					offGban();
					AW_PHASE[ix] = 0x1010;
				}else if( checkST( 3 ) || checkST( 7 ) ){
					skeyAgain(3);
					if( (CUB[CUB_GACHA]&0x0004) != 0 ){
						playSE( 23, 1 );
						skeySet( 7, 0 );
						AW_PHASE[ix] = 256;
						goto case 256;
					}else{
						playSE( 6, 1 );
					}
				}else if( checkST( 4 ) || checkST( 8 ) ){
					skeyAgain(4);
					if( (CUB[CUB_GACHA]&0x0004) == 0 ){
						skeySet( 8, 0 );
						playSE( 23, 1 );
						AW_PHASE[ix] = 256;
						goto case 256;
					}else{
						playSE( 6, 1 );
					}
				}else if( checkST( 5 ) ){
					playSE( 9, 0 );
					skeyReset();
					if( recordData[REC_GBUFFER] > 0 ){
						AW_PHASE[ix] = 2304;
					}else{
						// On the normal machine a ticket is always used before gold: 512 is the
						// ticket path and 513 the gold path.
						if( CUB[CUB_GACHA] < 4 ){
							cnt = checkItemVolmZero( ITEM_TICKET );
							if( cnt == 0 && decoInt(recordData[REC_GOLD]) < gaprice[0] ){
								AW_PHASE[ix] = 2560;
							}else if( cnt > 0 ){
								minusItem( ITEM_TICKET, 1 );
								AW_PHASE[ix] = 512;
							}else{
								logGold( 20, 1, gaprice[0], 1 );
								getGold(-gaprice[0]);
								AW_PHASE[ix] = 513;
							}
						}else{
							// The recipe machine first needs checkYoga. Without it, a tutorial
							// message plays at 112 and the gacha closes.
							if( !checkYoga() ){
								AW_PHASE[ix] = 112;
							}else if( decoInt(recordData[REC_GOLD]) < calGaPrice(2) ){
								AW_PHASE[ix] = 2560;
							}else{
								logGold( 21, 1, calGaPrice(2), 1 );
								getGold(-calGaPrice(2));
								AW_PHASE[ix] = 513;
							}
						}
					}
				}else if( EVT_DROP && gbanPhase >= 512 && OscHelper.touchArea( 0, 140, 640, 150 ) ){		// ガチャを回す
					mesBuffer = new string[1];
					mesBuffer[0] = "あら！\nコロガチャをしたいなら\n「ガチャを回す」ボタンを\nタッチしてね！";
					TutorialFix.setTutoMesOther( mesBuffer, 0, -1, 0, RE_TUMY+tray, 0 );
				}
				break;
			case 112:
				TutorialFix.setTutoMesOther( (string[])null, 133, -1, 0, 360, -1 );
				AW_PHASE[ix]++;
				break;
			case 113:
				if( tutoStop ) return;
				setFade( 129, 256, 0, -1 );
				offGban();
				AW_PHASE[ix] = 128;
				break;
			// Leaving clears shopBusy's high byte, which is what a bootShop caller waits on.
			case 128:
				if( !checkFade( true ) ) return;
				seniFix( false, true, true );
				shopBusy &= 0x00FF;
				killAct(ix);
				break;

			// Starts the machine swap. AW_DIST already takes the height for the other machine,
			// because the mode bit still has the old value until phase 257.
			case 256:
				skeyTrans = true;
				OscHelper.skeyRenew ();
				AW_DIST[ix] = (CUB[CUB_GACHA]&0x0004)==0?420:360;
				AW_COUNT2[ix] = 0;
				AW_COUNT3[ix] = 0;
				AW_PHASE[ix]++;
				break;
			// The machine slides down one counter step per frame until it is at least 1200, then
			// the mode bit flips and the machine image is redrawn for the new mode.
			case 257:
				actionKanban( ix );
				ActorPosY[ix] = GameSub.calVero( -12, 4, ++AW_COUNT3[ix] )+GMACHINE_Y;
				overObjectPos( droBase[19], 2, 0, ActorPosY[ix], 0 );
				if( ActorPosY[ix] >= 1200 ){
					// The texture offset 0 or 200 chooses the machine image to match the new mode.
					CUB[CUB_GACHA] ^= 0x0004;
					ExGraph.drawZoomImage( matbox[20], 320, ActorPosY[ix], 1458, (CUB[CUB_GACHA]<4?0:200), 0, 200, 360, 138, 200, 360, macame, droBase, 19 );
					AW_PHASE[ix]++;
				}
				break;
			// The counter runs back down so the new machine rises, and the keys are rebuilt only
			// when it has arrived and the board has settled.
			case 258:
				actionKanban( ix );
				if( AW_COUNT3[ix]>0 ){
					ActorPosY[ix] = GameSub.calVero( -12, 4, --AW_COUNT3[ix] )+GMACHINE_Y;
					overObjectPos( droBase[19], 2, 0, ActorPosY[ix], 0 );
				}
				if( AW_COUNT3[ix]==0 && AW_COUNT2[ix]==3 ){
					checkGachaMode();
					drawTicketGacha( CUB[CUB_GACHA]&0x4 );
					skeyTrans = false;
					OscHelper.skeyRenew ();
					setGachaKey();
					AW_PHASE[ix] = 32;
				}
				break;

			// Both payment paths share the draw: 512 refreshes the ticket count and 513 the money
			// display.
			case 512:
			case 513:
				intLocal[1] = 0;
				if( ph == 512 ){
					drawTicketGacha( CUB[CUB_GACHA]&0x4 );
				}else{
					drawMoneyGacha ();
				}
				checkGachaMode();
				// REC_SIKOMI counts plays until a multi-prize play; it is refilled with
				// makeRandomInt(2)+2 whenever it is 0.
				if( recordData[REC_SIKOMI] == 0 ){
					recordData[REC_SIKOMI] = makeRandomInt( 2 )+2;
				}
				// The kind from checkGachaTable passes through makeGachaItem, which falls back to
				// kind 0 when the machine has no stock for it.
				switch( ( cnt = makeGachaItem( checkGachaTable() ) ) ){
				// One prize from the normal range. Its quantity is tripled unless the id lies from
				// ITEM_OSEWA to ITEM_KANSEI.
				case 0:
					id = searchGacha( 0, nGachaVolm, makeRandomInt( nGachaRate ) );
					recordData[17] = gact_ID[id];
					if( gact_ID[id]>=ITEM_OSEWA && gact_ID[id]<=ITEM_KANSEI ){
						recordData[20] = volmGacha(id);
					}else{
						recordData[20] = volmGacha(id)*3;
					}
					recordData[REC_GBUFFER] = 1;
					break;
				// Up to two prizes: the first from the whole normal range, the second from the
				// first mGachaPos entries.
				case 1:
					for( i=0; i<2; i++ ){
						id = searchGacha( 0, (i==0? nGachaVolm : mGachaPos ), makeRandomInt( (i==0? nGachaRate : gact_RTo[mGachaPos]) ) );
						recordData[17+i] = gact_ID[id];
						recordData[20+i] = volmGacha(id);
						// A prize from ITEM_OSEWA to ITEM_KANSEI ends the play with a count of 1,
						// even if it was the second draw.
						if( gact_ID[id]>=ITEM_OSEWA && gact_ID[id]<=ITEM_KANSEI ){
							i = 1;
							break;
						}
						// Otherwise each quantity is multiplied by 1.5 and truncated, so 3 becomes
						// 4; after the loop i is 2.
						recordData[20+i] = recordData[20+i]*15/10;
					}
					recordData[REC_GBUFFER] = i;
					break;
				// Up to three prizes, drawn the same way as kind 1 but without the 1.5 multiplier.
				case 2:
					for( i=0; i<3; i++ ){
						id = searchGacha( 0, (i==0? nGachaVolm : mGachaPos ), makeRandomInt( (i==0? nGachaRate : gact_RTo[mGachaPos]) ) );
						recordData[17+i] = gact_ID[id];
						recordData[20+i] = volmGacha(id);
						if( gact_ID[id]>=ITEM_OSEWA && gact_ID[id]<=ITEM_KANSEI ){
							i = 1;
							break;
						}
					}
					recordData[REC_GBUFFER] = i;
					break;
				// One prize from the special range that follows the normal entries.
				case 3:
					id = searchGacha( nGachaVolm, sGachaVolm, makeRandomInt( sGachaRate ) );
					recordData[17] = gact_ID[id];
					recordData[20] = volmGacha(id);
					recordData[REC_GBUFFER] = 1;
					break;
				// One recipe from the range after normal and special. It is redrawn up to 100
				// times to avoid repeating the last recipe kept in recordData[111].
				case 4:
					recordData[REC_GBUFFER] = 1;
					i = 100;
					// If every retry repeats, the last draw stands anyway.
					do{
						id = searchGacha( (nGachaVolm+sGachaVolm), yGachaVolm, makeRandomInt( yGachaRate ) );
						Debug.Log( "count:"+i+" レシピ "+(gact_ID[id]&0xFF) );
						if( recordData[111] != gact_ID[id] ) break;
					}while( (--i) > 0 );
					recordData[111] = gact_ID[id];
					recordData[17] = gact_ID[id];
					recordData[20] = 1;
					break;
				// A crowd-gacha win gives gachaItem. Items from ITEM_KAKERA up to ITEM_KZANGAI are
				// converted to ITEM_KAKERA with a quantity taken from TBL_KAKERA_VOLM, indexed by
				// the id's high byte minus 16.
				case 10:
					recordData[REC_GBUFFER] = 1;
					if( gachaItem>=ITEM_KAKERA && gachaItem<ITEM_KZANGAI ){
						id = GameSub.TBL_KAKERA_VOLM[(gachaItem>>8)-16];
						recordData[20] = id;
						recordData[17] = ITEM_KAKERA;
					}else{
						recordData[17] = gachaItem;
						recordData[20] = 1;
					}
					break;
				}
				// Duplicates are merged before the effect plays, so the display and the hand-out
				// work on distinct ids.
				sweepGachaItem ();
				ExGraph.makeDirectGOB( zukanObject, 0, "ANIME/gacha/effect_gacha", droidOya, 320, 2000, 650, 1, quazero );
				GameObject oya = zukanObject[0].transform.Find( "case_model" ).gameObject;
				// The effect texture number is 1 for the normal machine and 2 for the recipe
				// machine: (bit 0x0004)/4 + 1.
				Texture texture = Resources.Load("ANIME/gacha/gacha_effect_tx0"+((CUB[CUB_GACHA]&0x4)/4+1), typeof(Texture2D)) as Texture2D;
				oya.GetComponent<Renderer>().material.mainTexture = texture;
				zukanObject[0].GetComponent<Animation>().Play("gacha_A");
				setObjectPos( zukanObject[0], 320, 480, 650 );
				// The machine is moved 1200 down while the effect plays, and phase 576 brings it
				// back.
				ActorPosY[ix] = 1200;
				overObjectPos( droBase[19], 2, 0, ActorPosY[ix], 0 );
				AW_PHASE[ix] = 528;
				AW_COUNT0[ix] = 60;
				break;
			case 528:
				// A 60-frame countdown plays one sound at 30 and another at 0, in step with the
				// animation.
				if( AW_COUNT0[ix] > 0 ){
					if( (--AW_COUNT0[ix]) == 0 ){
						playSE( 18, 1 );
					}else if( AW_COUNT0[ix] == 30 ){
						playSE( 20, 0 );
					}
				}
				if( zukanObject[0].GetComponent<Animation>().isPlaying ) return;			// アニメ再生終了を待つ

				// The capsule model is hidden and the prizes are shown on the effect's memo
				// object, starting with prize 0 after one frame.
				GameObject oyaObject;
				oyaObject = zukanObject[0].transform.Find( "case_model" ).gameObject;
				oyaObject.SetActive( false );				// コロガチャの非表示

				drawTicketGacha( CUB[CUB_GACHA]&0x4 );
				zukanObject[6] = zukanObject[0].transform.Find( "memo" ).gameObject;
				AW_COUNT1[ix] = 0;
				AW_COUNT0[ix] = 1;
				AW_PHASE[ix] = 544;
				break;
			// Shows prize AW_COUNT1 once the AW_COUNT0 delay has run out.
			case 544:
				if( (--AW_COUNT0[ix]) > 0 ) return;
				cnt = recordData[REC_GBUFFER];
				// This is the base index into TBL_GACHA_ITEM_POS: 1 prize uses 0, 2 use 1 and 2,
				// and 3 use 3 to 5. So the second of three prizes sits at x 0.
				cnt = ( cnt<2 ? 0 : (cnt==2 ? 1 : 3) );
				id = recordData[17+AW_COUNT1[ix]];
				// Furniture is drawn with drawMiniKagu, and AW_COUNT2 marks it so the following
				// droBase slot is scaled with it.
				if( id >= KAGU_BASE && id <= KAGU_END ){
					AW_COUNT2[ix] = 1;
					drawMiniKagu( id, 2, TBL_GACHA_ITEM_POS[cnt+AW_COUNT1[ix]], 2000, -10, 0x0000408A, zukanObject[6], droBase, 20+AW_COUNT1[ix] );
				}else{
					AW_COUNT2[ix] = 0;
					drawItemIcon( recordData[17+AW_COUNT1[ix]], TBL_GACHA_ITEM_POS[cnt+AW_COUNT1[ix]], 2000, -10, 100, 100, 0x0000408A, zukanObject[6], droBase, 20+AW_COUNT1[ix] );
				}
				AW_DIST[ix] = 0;
				AW_PHASE[ix]++;
				break;
			// Each frame the prize grows by 0.2 from 0. Once its scale reaches 1.6, its name text
			// is drawn and it starts shrinking.
			case 545:
				AW_DIST[ix] += 0.2f;
				mesvec3.x = mesvec3.y = AW_DIST[ix];
				mesvec3.z = 1;
				droBase[20+AW_COUNT1[ix]].transform.localScale = mesvec3;
				if( AW_COUNT2[ix] > 0 && droBase[20+AW_COUNT1[ix]+1] != null ) droBase[20+AW_COUNT1[ix]+1].transform.localScale = mesvec3;
				overObjectPos( droBase[20+AW_COUNT1[ix]], 10, 0, AW_COUNT2[ix]==0?150:200, 0 );
				if( AW_DIST[ix] >= 1.6f ){
					id = recordData[17+AW_COUNT1[ix]];
					// Recipes and furniture show their name only; kakera show their count centred;
					// other items show their count in a row offset by the prize index.
					if( (id&0xFF00)==ITEM_RECIPE || (id>=KAGU_BASE && id <= KAGU_END) ){
						ExGraph.drawText( getItemName(id), 0, 210+AW_COUNT2[ix]*140, -10, 0x00004002, 32, 32, 40, 0x00402000, zukanObject[6], droBase, 23+AW_COUNT1[ix] );
					}else if( id>=ITEM_KAKERA && id<ITEM_KAKERA+256 ){
						ExGraph.drawText( getItemName(id)+"が\n "+recordData[20+AW_COUNT1[ix]]+"個！", 0, 280, -10, 0x00004002, 32, 32, 40, 0x00402000, zukanObject[6], droBase, 23+AW_COUNT1[ix] );
					}else{
						ExGraph.drawText( getItemName(id)+"が "+recordData[20+AW_COUNT1[ix]]+"個！", 150, 210+AW_COUNT1[ix]*70+AW_COUNT2[ix]*140, -10, 0x00004001, 32, 32, 40, 0x00402000, zukanObject[6], droBase, 23+AW_COUNT1[ix] );
					}
					AW_PHASE[ix]++;
				}
				break;
			// The prize shrinks by 0.1 per frame until it is exactly 1.
			case 546:
				if( (AW_DIST[ix]-=0.1f) <= 1 ) AW_DIST[ix] = 1;
				mesvec3.x = mesvec3.y = mesvec3.z = AW_DIST[ix];
				droBase[20+AW_COUNT1[ix]].transform.localScale = mesvec3;
				if( AW_COUNT2[ix] > 0 && droBase[20+AW_COUNT1[ix]+1] != null ) droBase[20+AW_COUNT1[ix]+1].transform.localScale = mesvec3;
				if( AW_DIST[ix] == 1 ){
					// The next prize follows after 12 frames; after the last one, playFan runs and
					// a 30-frame pause starts.
					if( ( ++AW_COUNT1[ix] ) < recordData[REC_GBUFFER] ){
						AW_COUNT0[ix] = 12;
						AW_PHASE[ix] = 544;
					}else{
						playFan(3);
						AW_COUNT0[ix] = 30;
						AW_PHASE[ix] = 560;
					}
				}
				break;


			// Only the first prize is checked. intLocal[0] records whether that recipe was swapped
			// for another item.
			case 560:
				intLocal[0] = 0;
				id = recordData[17];
				if( (id&0xFF00) == ITEM_RECIPE ){
					// A recipe from the normal machine clears recordData[107].
					if( (CUB[CUB_GACHA]&0x0004) == 0 ){
						recordData[107] = 0;
					}
					// If zukanData for that recipe is at least 30, it is replaced by a roll of
					// makeRandomInt(1000).
					if( zukanData[id&0xff][0] >= 30 ){
						intLocal[0] = 1;
						// A roll below 60 gives ITEM_KANSEI, 60 to 119 ITEM_SODATI, and 120 to 249
						// ITEM_OSEWA. Anything higher gives a special furniture item, or
						// ITEM_OSEWA when getSpecialItem returns a negative value.
						id = makeRandomInt(1000);
						if( id < 0x3C ){
							recordData[17] = ITEM_KANSEI;
						}else if( id < 0x78 ){
							recordData[17] = ITEM_SODATI;
						}else if( id < 0xFA ){
							recordData[17] = ITEM_OSEWA;
						}else{
							id = getSpecialItem( KAGU_BASE, 2304 );
							if( id < 0 ){
								recordData[17] = ITEM_OSEWA;
							}else{
								recordData[17] = id;
							}
						}
						// On the recipe machine every swapped recipe raises REC_YGDOUBLE, which
						// lowers calGaPrice(2), and a fresh recipe resets it to 0.
						if( (CUB[CUB_GACHA]&0x0004) != 0 ){
							recordData[REC_YGDOUBLE]++;
							drawTicketGacha(0x0004);
						}
					}else if( (CUB[CUB_GACHA]&0x0004) != 0 ){
						recordData[REC_YGDOUBLE]=0;
						drawTicketGacha(0x0004);
					}
				}
				OscHelper.saveRecord( true );
				AW_PHASE[ix]++;
				break;

			// After the 30-frame pause, a tap picks at most one follow-up message; the checks run
			// in order and the first match wins.
			case 561:
				if( AW_COUNT0[ix] > 0 ){
					AW_COUNT0[ix]--;
				}else if( TAP_UP ){
					id = recordData[17];
					// A swapped recipe is explained first. Phase 564 then redraws the prizes, so
					// the replacement item is shown.
					if( intLocal[0] != 0 ){
						intLocal[1] = 1;
						if( (CUB[CUB_GACHA]&0x0004) == 0 ){
							mesBuffer = new string[2];
							mesBuffer[0] = "珍しい物を引き当てたと\n思ったけど、そのレシピは\nもう持っているのね。";
							mesBuffer[1] = "それなら代わりに\nこれをあげるわ。";
						}else{
							mesBuffer = new string[1];
							mesBuffer[0] = "あら、そのレシピはもう\n持っているのね。\nそれなら代わりに\nこれをあげるわ。";
						}
						TutorialFix.setTutoMesOther( mesBuffer, 0, -1, 0, RE_TUMY+tray, 0 );
						AW_PHASE[ix] = 564;
					}else if( AW_COUNT2[ix] == 1 && (recordData[REC_HINTBIT]&(1<<BIT_HINT_KAGET)) == 0 ){
						recordData[REC_HINTBIT] |= (1<<BIT_HINT_KAGET);
						TutorialFix.setTutoMesOther( (string[])null, 88, -1, 0, RE_TUMY+tray, 2 );
						AW_PHASE[ix] = 566;
					}else if( id == ITEM_OSEWA && (recordData[REC_HINTBIT]&0x0001) == 0 ){
						recordData[REC_HINTBIT] |= 0x0001;
						TutorialFix.setTutoMesOther( (string[])null, 123, -1, 0, RE_TUMY+tray, 2 );
						AW_PHASE[ix] = 566;
					}else if( id == ITEM_SODATI && (recordData[REC_HINTBIT]&0x0002) == 0 ){
						recordData[REC_HINTBIT] |= 0x0002;
						TutorialFix.setTutoMesOther( (string[])null, 124, -1, 0, RE_TUMY+tray, 2 );
						AW_PHASE[ix] = 566;
					}else if( id == ITEM_KANSEI && (recordData[REC_HINTBIT]&0x0004) == 0 ){
						recordData[REC_HINTBIT] |= 0x0004;
						TutorialFix.setTutoMesOther( (string[])null, 125, -1, 0, RE_TUMY+tray, 2 );
						AW_PHASE[ix] = 566;
					}else if( (id&0xFF00)==ITEM_RECIPE && (i=Character.needNewTaco(id&0xFF))>=0 ){
						mesBuffer = null;
						// The value 0xFF03 stands for a recipe that needs both items, and sets
						// bits 0x0030 and 0x0300 together.
						if( i == 0xFF03 ){
							if( ((recordData[REC_GTAKOBIT]>>0)&0x03)<3 || ((recordData[REC_GTAKOBIT]>>8)&0x03)<3 ){
								mesBuffer = new string[5];
								mesBuffer[0] = "あらまあ、すごいレシピを\n手に入れたわね！";
								mesBuffer[1] = "そのレシピは、明石だこと\n三原だこという、伝説の\nたこが必要よ。";
								mesBuffer[2] = "どちらもたこやき妖精から\nもらえるのだけれども、\n明石だこは進化した妖精\nからしかもらえないの。";
								mesBuffer[3] = "さらに、三原だこは超進化\nした妖精でないとプレゼント\nしてくれないようね。\nたまに例外はあるけど。";
								mesBuffer[4] = "ここはがんばって、妖精を\n育てるしかないわね！";
							}
							recordData[REC_GTAKOBIT] |= 0x0030;
							recordData[REC_GTAKOBIT] |= 0x0300;
						}else{
							if( ( (recordData[REC_GTAKOBIT]>>(i-280)) & 0x01)==0 || ( (recordData[REC_GTAKOBIT]>>(8+i-280)) & 0x01)==0 ){
								mesBuffer = new string[4];
								mesBuffer[0] = "あらまあ、すごいレシピを\n手に入れたわね！";
								mesBuffer[1] = "そのレシピは、"+getItemName( i )+"って\nいう伝説のたこが必要よ。";
								mesBuffer[2] = "それはたこやき妖精から\nもらえるのだけれども\n"+( i == 280 ? "進化" : "超進化" )+"した妖精でないと\nプレゼントしてくれないの。";
								mesBuffer[3] = "まあ、がんばって、妖精を\n育てるしかないわね！";
							}
							// The bit 4+(i-280) set here is the one the gold shop's phase 8 tests
							// before listing that item.
							recordData[REC_GTAKOBIT] |= (1<<(4+i-280));
							recordData[REC_GTAKOBIT] |= (1<<(8+i-280));
						}
						if( mesBuffer != null ){
							TutorialFix.setTutoMesOther( mesBuffer, 0, -1, 0, RE_TUMY+tray, 0 );
							AW_PHASE[ix] = 566;
						}else{
							goto case 568;
						}
					}else{
						goto case 568;
					}
				}
				break;
			// Clears the old prize objects and replays the display from prize 0, so the swapped
			// item is shown.
			case 564:
				if( tutoStop ) return;
				killDroid( droBase, 20, 2 );
				killDroid( droBase, 23, 1 );
				AW_COUNT1[ix] = 0;
				AW_COUNT0[ix] = 1;
				AW_PHASE[ix] = 544;
				break;
			case 566:
				if( tutoStop ) return;
				goto case 568;
			case 568:
				// This message appears only when the duplicate actually lowered the price: after
				// the fifth straight duplicate REC_YGDOUBLE is 5 and the price drops from 60% to
				// 50%, but at 6 the index is already capped at 5.
				if( intLocal[1] != 0 && (CUB[CUB_GACHA]&0x0004)!=0 && (recordData[REC_YGDOUBLE]-1) < TBL_GAPRICE_DOWN.Length-1 ){
					mesBuffer = new string[1];
					mesBuffer[0] = "レシピがかぶって、だいぶ\nへこんでるみたいだから\n特別に次回は、"+calGaPrice(4)+"Gで\nできるようにしてあげるわ。";
					TutorialFix.setTutoMesOther( mesBuffer, 0, -1, 0, RE_TUMY+tray, 0 );
					AW_PHASE[ix] = 569;
				}else{
					goto case 569;
				}
				break;
			// Prizes are handed out only here, after every message. What does not fit stays in
			// REC_GBUFFER and is saved with the record.
			case 569:
				if( tutoStop ) return;
				moveGachaItem();
				drawMoneyGacha();
				OscHelper.saveRecord( true );
				zukanObject[0].GetComponent<Animation>().CrossFade( "gacha_B" );
				AW_PHASE[ix] = 576;
				break;
			// The machine rises 60 per frame and stops at GMACHINE_Y; the phase ends only when
			// both the animation and the machine have finished.
			case 576:
				if( (ActorPosY[ix]-=60) < GMACHINE_Y ) ActorPosY[ix] = GMACHINE_Y;
				overObjectPos( droBase[19], 2, 0, ActorPosY[ix], 0 );
				if( zukanObject[0].GetComponent<Animation>().isPlaying ) return;
				if( ActorPosY[ix] > GMACHINE_Y ) return;
				killDroid( droBase, 20, 6 );
				killDroid( zukanObject, 0, 1 );
				// Leftover prizes go to the notice at 0x0300 (768).
				if( recordData[REC_GBUFFER]>0 ){
					AW_PHASE[ix] = 0x0300;
				}else{
					setGachaKey();
					AW_PHASE[ix] = 32;
				}
				break;

			// The dialog is 200 high plus 80 for each leftover row, and its centre is placed half
			// that height below 200.
			case 768:			// 出せないアイテム
			case 784:			// 出せないアイテム（コロガチャ）
				makeDiaWindow( 3, 320, 200+(200+recordData[REC_GBUFFER]*80)/2, 27, BCA_Y_BT, 200+recordData[REC_GBUFFER]*80, droDia, droDiaIX );
				droDiaIX += 13;
				ExGraph.setupText( 32, 32, 40, DIMO_COLOR, ANC_UI, uicame, droDia, droDiaIX );
				if( ph == 768 ){
					ExGraph.drawTextS( "以下のアイテムは\n持ちきれないようです。\nこちらで預かっておきます。", 320, 230, 23, 0, 0x00008002, droDia, droDiaIX );
				}else{
					ExGraph.drawTextS( "以下のアイテムは\nまだ持ちきれないようです。\n引き続きこちらで預かります。", 320, 230, 23, 0, 0x00008002, droDia, droDiaIX );
				}
				for( i=0; i<recordData[REC_GBUFFER]; i++ ){
					drawItemIcon( recordData[17+i], 120, 400+i*80, 23, 70, 70, 0x0000808A, macame, droBase, 20+i );
					tmpstr = getStringItemGacha( recordData[17+i], recordData[20+i] );
					ExGraph.drawText( tmpstr, 160, 380+i*80, 23, 0x00008040, (tmpstr.Length>=10)?28:32, 32, 40, DIMO_COLOR, macame, droBase, 23+i );
				}
				AW_PHASE[ix]++;
				break;
			case 769:			// 出せないアイテム
			case 785:			// 出せないアイテム（コロガチャ）
				if( TAP_UP ){
					playSE( 9, 0 );
					killDroid( droBase, 20, 6 );
					ExGraph.resetDialog();
					setGachaKey();
					AW_PHASE[ix] = 32;
				}
				break;

			// Lists prizes kept from an earlier play before they are handed out.
			case 2048:			// 預かってたアイテム表示
				makeDiaWindow( 3, 320, 200+(200+recordData[REC_GBUFFER]*80)/2, 27, BCA_Y_BT, 200+recordData[REC_GBUFFER]*80, droDia, droDiaIX );
				droDiaIX += 13;
				ExGraph.setupText( 32, 32, 40, DIMO_COLOR, ANC_UI, uicame, droDia, droDiaIX );
				ExGraph.drawTextS( "前回のガチャで、以下のアイテムは\n受け取れずに残っていたので、\nこれからお渡しします。", 320, 230, 23, 0, 0x00008002, droDia, droDiaIX );
				for( i=0; i<recordData[REC_GBUFFER]; i++ ){
					drawItemIcon( recordData[17+i], 120, 400+i*80, 23, 70, 70, 0x0000808A, macame, droBase, 20+i );
					tmpstr = getStringItemGacha( recordData[17+i], recordData[20+i] );
					ExGraph.drawText( tmpstr, 160, 380+i*80, 23, 0x00008040, (tmpstr.Length>=10)?28:32, 32, 40, DIMO_COLOR, macame, droBase, 23+i );
				}
				AW_PHASE[ix]++;
				break;
			// A tap tries to hand the kept prizes out and saves the record.
			case 2049:
				if( TAP_UP ){
					playSE( 9, 0 );
					killDroid( droBase, 20, 6 );
					ExGraph.resetDialog();
					moveGachaItem();
					drawMoneyGacha();
					OscHelper.saveRecord( true );
					// If some still do not fit, the follow-up notice at 784 lists what is still
					// being kept.
					if( recordData[REC_GBUFFER] > 0 ){
						AW_PHASE[ix] = 784;
					}else{
						setGachaKey();
						AW_PHASE[ix] = 32;
					}
				}
				break;

			// Shown when play was refused because leftover prizes exist; afterwards the gacha keys
			// are restored.
			case 2304:			// 預かってるアイテムがある
				makePlaneDialog( "預かっているアイテムがあると\nガチャはできません。", 320, 480, 20, 32, 32, 48, -1, 0, 0x00000903 );
				AW_PHASE[ix]++;
				break;
			case 2305:
				if( dipaAct > 0 ) return;
				setGachaKey();
				AW_PHASE[ix] = 32;
				break;

			// The refusal text states the price of the current machine, the ticket-or-gold price
			// or calGaPrice(2), then waits at 2305 like the leftover notice.
			case 2560:			// ゴールド不足
				if( CUB[CUB_GACHA] < 4 ){
					makePlaneDialog( "チケットか、"+gaprice[0]+" GOLDがないと\nガチャはできません。", 320, 480, 20, 32, 32, 48, -1, 0, 0x00000903 );
				}else{
					makePlaneDialog( calGaPrice(2)+" GOLDがないと\n妖精レシピガチャはできません。", 320, 480, 20, 32, 32, 48, -1, 0, 0x00000903 );
				}
				AW_PHASE[ix] = 2305;
				break;

			// After the fade, the actor switches to a shop in place.
			case 4096:
			case 4112:
				if( !checkFade(true) ) return;
				// The high byte 0x0200 records that the shop was entered from the gacha, which
				// phase 1025 reads when the shop is left.
				shopBusy = (shopBusy&0x00FF)+0x0200;
				seniFix( false, true, false );
				AW_ACTNO[ix] = shopMode = ( ph == 4096 ? REFRI_MAIN : GSHOP_MAIN );
				AW_PHASE[ix] = 0;
				break;
			}
		}
	}

	//**********************************************
	// ショップ・倉庫
	//**********************************************
	public int[] RLT_SHOP	= {LOAD_IMAGE|(18<<12)|REM_SHOP1,LOAD_IMAGE|(19<<12)|REM_SHOP2,LOAD_IMAGE|(7<<12)|REM_TENIN,LOAD_IMAGE|(8<<12)|REM_GUZAI,LOAD_IMAGE|(9<<12)|REM_ITICON};
	/// <summary>
	/// Each load list ORs LOAD_IMAGE with a number shifted left 12 and a resource id; the three
	/// shop lists differ only in their first two resources.
	/// </summary>
	public int[] RLT_GSHOP	= {LOAD_IMAGE|(18<<12)|REM_GSHOP1,LOAD_IMAGE|(19<<12)|REM_GSHOP2,LOAD_IMAGE|(7<<12)|REM_TENIN,LOAD_IMAGE|(8<<12)|REM_GUZAI,LOAD_IMAGE|(9<<12)|REM_ITICON};
	public int[] RLT_REFRI	= {LOAD_IMAGE|(18<<12)|REM_REFRI1,LOAD_IMAGE|(19<<12)|REM_REFRI2,LOAD_IMAGE|(7<<12)|REM_TENIN,LOAD_IMAGE|(8<<12)|REM_GUZAI,LOAD_IMAGE|(9<<12)|REM_ITICON};
	// 0:もどる 1,2:ほかの店 3,4:一覧のジャンプ 5:買う／売る 6,7:数の－＋ 8,9:はい／いいえ
	private int[] SOFTBL_POS_SHOP = {70,905, 200,905, 330,905, 450,905, 560,905, 500,478, 390,390, 510,390, 200,740, 440,740};
	/// <summary>
	/// Set once a GSHOP_MAIN store purchase has started; it makes leaving that shop send sequence
	/// 23 first.
	/// </summary>
	public bool sshop_Change;
	/// <summary>
	/// Set to 0 when a store wait starts; a callback from Store.Buy then sets 1 or -1, and Restore
	/// always sets 1. restoreVolm is the count that Restore reports.
	/// </summary>
	public int sshop_Result, restoreVolm;
	/// <summary>
	/// Frames left before moveBuySeq gives up; it starts at 3600 and only counts down while there
	/// is no result.
	/// </summary>
	private int buyWait;

	// 店を開く。呼んだ側は shopBusy が 256 より下になるのを待つ
	public void bootShop(int md,int sub){
		// sub goes into shopBusy's low byte next to the 0x0100 flag; phase 8 reads a low byte of 1
		// to call makeTGL.
		shopBusy=0x0100+sub;
		int ix=makeAct(md,2,0);
		AW_PHASE[ix]=0;
	}

	// md 0:全部作る 1:一覧とキーを作り直す
	public void makeShopScreen(int md){
		// rf records whether the open shop is REFRI_MAIN.
		bool rf=(shopMode==REFRI_MAIN);
		// md 0 rebuilds the background, counter and list. md 1 only resets the row count, frees
		// every row's object slot and reapplies the current scroll.
		if(md==0){
			killDroid(droBase);
			ExGraph.drawZoomImage(matbox[19],320f,480f+tray,1460f,0f,0f,640f,960f,138,640f,960f,macame,droBase,0);
			makeCounter(matbox[7],GameSub.ANITBL_SHOP[0]>>16,GameSub.ANITBL_SHOP[0]&0xFFFF);
			initShopList(0);
		}else{
			barMax[0]=shopVolm;
			fillArray(barManag[0],-1);
			OscHelper.setUnderMega(0,true,megaY[0],0f,0f,0f,0f);
		}
		killDroid(droBase,6,2);
		drawMoneyShop();
		skeyReset();
		OscHelper.skeySetVolm(SOFTBL_POS_SHOP,0,-1);
		// Keys 0 to 4 are the bottom row, so they are offset by tray like the background.
		for(int i=0 ; i<5 ; ++i)	OscHelper.offsetSkey(i,34,0f,tray,0f);
		skeySet(0,SKEY_YAN_MODORU);
		// Keys 1 and 2 get different labels in each mode; the destination comes from softData in
		// phase 268.
		skeySet(1,(shopMode==SHOP_MAIN)?SKEY_YAN_GSHOP:SKEY_YAN_SHOP);
		skeySet(2,rf?SKEY_YAN_GSHOP:SKEY_YAN_MOTI);
		skeySet(3,SKEY_SH_JUMP1);
		skeySet(4,SKEY_SH_JUMP2);
	}

	// 4:カウンター 3:吹き出し 39:登場する看板（5:店の人をのせる。uvは顔の絵の位置）
	private void makeCounter(Material m,float u,float v){
		// Builds the counter (slot 4), the speech box (slot 3) and the sign board (slot 39), then
		// draws the clerk image as a child of the board.
		ExGraph.drawZoomImage(matbox[19],0f,312f,1455f,0f,960f,640f,208f,0,640f,208f,macame,droBase,4);
		ExGraph.makeFreeWindow(DBOX_FUKI_SQ,462f,180f,1450f,346f,230f,138,macame,droBase,3);
		makeDroid(macame,droBase,39,1);
		coreSet(droBase,39,1);
		setObjectPos(droBase[39],170f,398f,1452f);
		ExGraph.drawZoomImage(m,0f,0f,-1f,u,v,320f,300f,0x408a,240f,225f,droBase[39],droBase,5);
		// zdexStep2 is the fixed offset that phase 16 uses against its countdown.
		zdexStep2=8;
	}

	public void initShopList(int sw){
		// droList is reallocated with 20 objects, enough for four per visible row in shopBar.
		killDroid(droList);
		droList=new GameObject[20];
		// REFRI_MAIN reads ids and counts straight from recordData, while the other modes read
		// shopArray and shopVArray. A nonzero sw keeps the current scroll instead of returning to
		// the top.
		if(shopMode==REFRI_MAIN)	initGenList(524f,320f,80f,5,6,recordData,REC_GUZAI,recordData,REC_GUZAIVOL,CUB_SHOP,(sw!=0)?megaY[0]:0f,shopBar,shopHold,droBase);
		else						initGenList(524f,320f,80f,5,6,shopArray,0,shopVArray,0,CUB_SHOP,(sw!=0)?megaY[0]:0f,shopBar,shopHold,droBase);
	}

	// 0番のメガパネルに shopVolm 行の縦一覧を作る（行の高さdev、表示の行数dm、押して選ぶまでdetフレーム、sr[45]にスクロールバー）
	private void initGenList(float y,float h,float dev,int dm,int det,int[] ia,int ip,int[] va,int vp,int cub,float my,barOverF bo,changeHoldF ch,GameObject[] sr){
		// Sets up panel 0 and its bar list, with shopBar drawing each row and shopHold handling
		// selection changes.
		OscHelper.initMegaPanel(0,0f,y,640f,h,1f,60f,0.3f,false);
		OscHelper.initBarList(0,shopVolm,dm,ia,ip,va,vp,cub);
		OscHelper.initBarList2(0,dev,0f,dev-4f,12f,det,8);
		OscHelper.setUnderMega(0,true,my,0f,0f,0f,0f);
		barOver[0]=bo;
		changeHold[0]=ch;
		OscHelper.initScrollBar(0,DBOX_SHOP_SBB,630f,y,1440f,10f,h,0,macame,sr,45);
		// zdexPos1 keeps the scroll at build time for the row slide-in in phase 16.
		zdexPos1=megaY[0];
		OscHelper.renewGenList(0);
	}

	// 一覧の行の土台（dr[st]）。消す時と位置だけの時はfalse、中身を描く時はtrue
	private bool rowBase(GameObject[] dr,int st,int mo,int ofs){
		// A negative mo hides the row.
		if(mo<0){	eneOff(dr,st,1);	return false;	}
		// The row's y is the panel top plus its index times the row pitch plus the scroll: row 3
		// at pitch 80 sits 240 below the top before scrolling.
		float y=megaAreaY[0]+ofs*barDev[0]+megaY[0];
		if(mo==0){	overObjectPos(dr[st],2,0f,y,0f);	return false;	}
		// The held row gets the highlighted box.
		ExGraph.makeFreeWindow((ofs==barHold[0])?DBOX_YCOM_RANKBOX:DBOX_YCOM_BOX,10f,y,1450f,610f,barDev[0]-4f,0,macame,dr,st);
		return true;
	}

	/// <summary>
	/// Draws row ofs into visible slot ofd. Each slot owns four droList entries from ofd*4 (icon,
	/// name, count or price, extra text), so slot 2 uses 8 to 11.
	/// </summary>
	private void shopBar(int pg,int mo,int ofd,int ofs){
		if(!rowBase(droBase,40+ofd,mo,ofs))	return;
		GameObject ro=droBase[40+ofd];
		// at is read before the mode check; in REFRI_MAIN it is never used.
		int k=ofd*4, at=shopAtr[ofs];
		int id=(shopMode==REFRI_MAIN)?decoInt(recordData[REC_GUZAI+ofs]):shopArray[ofs];
		drawItemIcon(id,45f,38f,-1f,64f,64f,0x408a,ro,droList,k);
		ExGraph.drawText(getItemName(id),90f,10f,-1f,0x4040,26f,26f,30f,DIMO_COLOR,ro,droList,k+1);
		if(shopMode==REFRI_MAIN){
			// A negative decoded count is shown as blank text. The sell price comes from
			// getItemPrice with PRIM_SEL.
			ExGraph.drawText((decoCS(recordData[REC_GUZAIVOL+ofs])<0)?"":"×"+decoCS(recordData[REC_GUZAIVOL+ofs]),90f,44f,-1f,0x4040,22f,22f,26f,DIMO_COLOR,ro,droList,k+2);
			ExGraph.drawText("売値 "+getItemPrice(id,PRIM_SEL)+"G",590f,30f,-1f,0x4001,24f,24f,28f,DIMO_COLOR,ro,droList,k+3);
			return;
		}
		ExGraph.drawText(shopVArray[ofs]+((shopMode==GSHOP_MAIN)?"円":"G"),590f,30f,-1f,0x4001,26f,26f,30f,((at&0x00020000)!=0)?DIMO_RED:DIMO_COLOR,ro,droList,k+2);
		// Limited rows show the slot's remaining count. Other rows remove entry k+3, so a reused
		// slot does not keep an old label.
		if((at&0x00010000)!=0)	ExGraph.drawText("期間限定　のこり"+recordData[REC_GENSHOP_BUF+(at&0xFFFF)*4+2]+"個",90f,44f,-1f,0x4040,20f,20f,24f,DIMO_RED,ro,droList,k+3);
		else					killDroid(droList,k+3,1);
	}

	/// <summary>
	/// Called when the held row changes: a negative num clears the selection, and any row selects
	/// its item with the quantity reset. It always returns true.
	/// </summary>
	private bool shopHold(int pg,int old,int num,bool sw){
		if(old!=num){
			if(num<0)	itemSelOff(true);
			else		itemSelOn(num,(shopMode==REFRI_MAIN)?decoInt(recordData[REC_GUZAI+num]):shopArray[num],true);
		}
		return true;
	}

	// 店の期間限定の枠（REC_GENSHOP_BUF から4つずつ: 店, 道具, のこり, 終わりの分）を今の販売表に合わせる
	public void fixGenShop(){
		// now is in the same minute units as the server start and end times.
		int j,k,n=0,now=GameSub.getNowMin();
		int[] buf=new int[32];
		// Keeps at most 8 server rows that have started and not yet ended (start <= now < end),
		// which fills all 32 ints of buf.
		for(k=0 ; k<svgenShopVolm && n<8 ; ++k){
			if(svgenSH_ST[k]>now || svgenSH_EN[k]<=now)	continue;
			// 前からある枠はのこりの数を引きつぐ
			for(j=REC_GENSHOP_BUF ; j<REC_GENSHOP_BUF+recordData[REC_GENSHOP]*4 ; j+=4){
				if(recordData[j]==svgenSH_Type[k] && recordData[j+1]==svgenSH_ID[k] && recordData[j+3]==svgenSH_EN[k])	break;
			}
			buf[n*4]=svgenSH_Type[k];
			buf[n*4+1]=svgenSH_ID[k];
			// If no earlier slot matches, the remaining count starts from the server value.
			buf[n*4+2]=(j<REC_GENSHOP_BUF+recordData[REC_GENSHOP]*4)?recordData[j+2]:svgenSH_Rest[k];
			buf[n*4+3]=svgenSH_EN[k];
			svgenSH_Idx[n++]=k;
		}
		// All 32 ints are copied, so the zeros in unused entries wipe old slots past n.
		System.Array.Copy(buf,0,recordData,REC_GENSHOP_BUF,32);
		recordData[REC_GENSHOP]=n;
	}

	// cnt は一覧の先頭にある期間限定の数
	public void shopDefaultTalk(int cnt,bool sw){
		// cnt is shown only when positive; REFRI_MAIN always uses its own line.
		talkTenin((sw?"いらっしゃいませ！\n":"")+((shopMode==REFRI_MAIN)?"持ち物をあずかったり\n売ったりできますよ。"
					:(cnt>0)?"期間限定の品が\n"+cnt+"つありますよ！":"ほしい物にさわってね。"),1,0);
	}

	// 店の人の吹き出しに一文字ずつ出す。ty は話し終えた時の後始末（2,3で選択を外す）
	public void talkTenin(string str,int pit,int ty){
		// talkType is read by the idle phase when drawTalk returns true.
		talkType=ty;
		setupSlide(19f,19f,26f,DIMO_COLOR,0x8040);
		setSlideText(str,300f,80f,50f,0x8040,pit);
	}

	public void drawMoneyShop(){
		drawMoneyAt(droBase,1,0f);
	}

	// 選んだ数と合計（6,7）。swならキー5～7も合わせる
	public void drawBuyVolm(bool sw){
		// The total is unit price times quantity, for example 120 × 3 = 360.
		selshAll=selshPrice*selshVolm;
		ExGraph.drawText("×"+selshVolm,450f,318f,1440f,2,28f,28f,32f,DIMO_COLOR,macame,droBase,6);
		ExGraph.drawText("合計 "+selshAll+((shopMode==GSHOP_MAIN)?"円":"G"),625f,318f,1440f,1,24f,24f,28f,DIMO_COLOR,macame,droBase,7);
		if(!sw)	return;
		if(selshVolm>0)	skeySetM(5,66,(shopMode==REFRI_MAIN)?"売る":"買う",32f,32f,0x804000,0x8060);
		else			skeySet(5,0);
		skeySet(6,(selshStack>0 && selshMax>1)?SKEY_SH_MINUS:0);
		skeySet(7,(selshStack>0 && selshMax>1)?SKEY_SH_PLUS:0);
	}

	// pos行の道具idを選ぶ。swなら数を1から
	public void itemSelOn(int pos,int id,bool sw){
		// sp is the free space for id, used for the maximum and for the reason text when nothing
		// can be bought.
		int sp=checkHaveSpace(id);
		selshItem=id;
		// Only ids from GU_BASE up to KAGU_BASE can be stacked, and never in GSHOP_MAIN.
		selshStack=(shopMode!=GSHOP_MAIN && id>=GU_BASE && id<KAGU_BASE)?1:0;
		if(shopMode==REFRI_MAIN){
			selshPrice=getItemPrice(id,PRIM_SEL);
			selshMax=decoCS(recordData[REC_GUZAIVOL+pos]);
		}else{
			selshPrice=shopVArray[pos];
			// GSHOP_MAIN allows 1. Stackable items allow up to sp, and others allow 1 if there is
			// any space.
			selshMax=(shopMode==GSHOP_MAIN)?1:(selshStack>0)?sp:((sp>0)?1:0);
			// The gold shop caps the quantity at what the gold covers: 1000 gold at price 300
			// allows 3.
			if(shopMode==SHOP_MAIN && selshPrice>0)	selshMax=selMin(selshMax,decoInt(recordData[REC_GOLD])/selshPrice);
			if((shopAtr[pos]&0x00010000)!=0)	selshMax=selMin(selshMax,recordData[REC_GENSHOP_BUF+(shopAtr[pos]&0xFFFF)*4+2]);
		}
		selshMax=clamp(selshMax,0,99);
		// The quantity resets to 1 (0 if nothing is allowed) on a fresh selection, or when it is
		// above the new maximum.
		if(sw || selshVolm>selshMax)	selshVolm=(selshMax>0)?1:0;
		drawBuyVolm(true);
		if(!sw)	return;
		if(selshMax>0)	talkTenin(getItemName(id)+((shopMode==REFRI_MAIN)?"を売りますか？":"ですね。"),1,1);
		else			talkTenin(getItemName(id)+"は\n"+((shopMode==REFRI_MAIN)?"売れません。":(shopMode==SHOP_MAIN && sp>0)?"GOLDが足りないようです。":"今は買えません。"),1,1);
	}

	// 選んだ道具の表示とキーを消す。swなら店の人のあいさつにもどす
	public void itemSelOff(bool sw){
		skeySet(5,0);
		skeySet(6,0);
		skeySet(7,0);
		killDroid(droBase,6,2);
		selshRept=selshReptF=0;
		if(sw)	shopDefaultTalk(0,false);
	}

	public void cancelShopHold(){
		// The object slot is freed only if it still maps to the held row.
		if(barHold[0]>=0){
			if(barManag[0][barHold[0]%barDMax[0]]==barHold[0])	barManag[0][barHold[0]%barDMax[0]]=-1;
			barHold[0]=-1;
		}
		itemSelOff(false);
		// With selshItem at -1 the quantity keys in the idle phase stop working.
		selshItem=-1;
	}

	public string getStringItemBuy(int id,int vol,int all){
		// GSHOP_MAIN leaves the quantity out, since itemSelOn limits it to 1.
		if(shopMode==GSHOP_MAIN)	return getItemName(id)+"を\n"+all+"円で買いますか？";
		return getItemName(id)+"を"+vol+"個、\n"+all+"GOLDで買いますか？";
	}

	public string getStringItemSell(int id,int vol,int all){
		return getItemName(id)+"を"+vol+"個、\n"+all+"GOLDで売りますか？";
	}

	// 課金（md 0: selshItem を買う、1: リストア）の待ちを始める。fl は待ちの窓の種類
	public void initBuySeq(string str,int fl,int md){
		// Starts a store wait: the result is cleared and a 3600-frame limit set before the dialog
		// opens.
		sshop_Result=restoreVolm=0;
		buyWait=3600;
		makePlaneDialog(str,320f,480f,20f,32f,32f,40f,0,0,fl);
		if(md==0){
			// buyLife counts Store.Buy calls still in flight, and phase 336 refuses a new purchase
			// at 2 or more.
			buyTid[0]=rcvTID;
			buyLife++;
			// The callback lowers buyLife and sets sshop_Result to 1 or -1.
			StartCoroutine(Store.Instance.Buy(selshItem,0,r=>{	buyLife--;	sshop_Result=r?1:-1;	}));
		}
		else	StartCoroutine(Store.Instance.Restore(n=>{	restoreVolm=n;	sshop_Result=1;	}));
	}

	// 待っている間true。結果が出たか時間切れ（sshop_Resultは0のまま）で待ちの窓を閉じ、消えるまで待つ
	public bool moveBuySeq(){
		// Stays true while there is no result and frames remain, and buyWait only moves while it
		// waits. After that the dialog actor is erased unless it is already erasing.
		if(sshop_Result==0 && --buyWait>0)	return true;
		// The return value stays true until the dialog actor is gone, so callers act on
		// sshop_Result only after the dialog closes.
		if(dipaAct>0 && AW_ACTNO[dipaAct]!=DIALOG_ERASE)	diaErase(dipaAct);
		return dipaAct>0;
	}

	//**********************************************
	// ガチャ
	//**********************************************
	public const float GMACHINE_Y	= 620f;
	/// <summary>
	/// Same encoding as the shop lists, and the last two entries also set a value shifted left 20.
	/// </summary>
	public int[] RLT_GACHA	= {LOAD_IMAGE|(18<<12)|REM_GACHA1,LOAD_IMAGE|(21<<12)|REM_GACHA2,LOAD_IMAGE|(20<<12)|REM_GMACHINE,
								LOAD_IMAGE|(8<<12)|REM_GUZAI,LOAD_IMAGE|(9<<12)|REM_ITICON,LOAD_IMAGE|(2<<20)|(16<<12)|REM_CORO1,LOAD_IMAGE|(2<<20)|(17<<12)|REM_CORO1_2};
	// 当たりを並べるx（1つ:[0] 2つ:[1..2] 3つ:[3..5]）
	public float[] TBL_GACHA_ITEM_POS	= {0f, -100f,100f, -160f,0f,160f};
	// レシピガチャがかぶった回数ごとの値段（%）
	public int[] TBL_GAPRICE_DOWN	= {100,90,80,70,60,50};
	// 0:もどる 1:倉庫 2:Sショップ 3,4:台のえらび 5:回す 7,8:台の左右
	private int[] SOFTBL_POS_GACHA = {70,905, 200,905, 570,905, 170,340, 470,340, 320,880, 0,1500, 110,620, 530,620};
	/// <summary>
	/// Item chosen by a crowd-gacha win, read by draw kind 10.
	/// </summary>
	public int gachaItem;

	/// <summary>
	/// Builds the gacha screen with the machine 1200 below its rest height and the board above the
	/// top, so phases 1 and 16 can slide them in.
	/// </summary>
	public void makeGachaScreen(int ix){
		killDroid(droBase);
		skeyReset();
		ExGraph.drawZoomImage(matbox[21],320f,480f+tray,1460f,0f,0f,640f,960f,138,640f,960f,macame,droBase,0);
		// The texture x of 0 or 200 picks the machine image for the current mode.
		ExGraph.drawZoomImage(matbox[20],320f,GMACHINE_Y+1200f,1458f,(CUB[CUB_GACHA]<4)?0f:200f,0f,200f,360f,138,200f,360f,macame,droBase,19);
		// 17: 台の上の看板（18: 台の名前）。actionKanbanが下ろす
		AW_SDY[ix]=-100f;
		ExGraph.drawZoomImage(matbox[18],320f,AW_SDY[ix],1456f,0f,300f,400f,60f,138,400f,60f,macame,droBase,17);
		checkGachaMode();
		drawMoneyGacha();
		drawTicketGacha(CUB[CUB_GACHA]&4);
	}

	// ガチャの基本の表: 種類と、千回あたりの累計の組（2つ・3つ出るのは仕込みの数で決まる）
	public void makeGachaTable(){
		// Pairs of kind and cumulative upper bound out of 1000: a roll of 900 passes 850 and stops
		// below 1000, giving kind 3.
		gachaTable=new int[]{0,850, 3,1000};
		gachaSer=0;
	}

	// 群衆ガチャの枠 no（番号 no+1）を登録する。期間中は千回に low の割合で item が当たり、ひとり max 回まで
	public void setGenGac(int no,int item,ushort low,ushort max,string st,string en){
		// Slot numbers are stored as no+1 so that 0 can mean an empty slot in REC_GENGAC_BUF.
		genGac[no]=no+1;
		genGacItem[no]=item;
		genGacLow[no]=low;
		genGacMax[no]=max;
		genGacTimeS[no]=GameSub.convTime(st,0);
		genGacTimeE[no]=GameSub.convTime(en,0);
		// genGacVolm grows to cover the highest slot registered.
		if(genGacVolm<=no)	genGacVolm=no+1;
	}

	// 台の名前と値段を看板に書く
	public void checkGachaMode(){
		// The price text always matches the mode bit, so a switch or a price drop is shown after
		// this call.
		ExGraph.drawText(((CUB[CUB_GACHA]&4)==0)?"コロガチャ　1回 "+calGaPrice(0)+"G":"妖精レシピガチャ　1回 "+calGaPrice(2)+"G",
						0f,-14f,-1f,0x4002,26f,26f,30f,0xFFFFFF,droBase[17],droBase,18);
	}

	// 今回の当たりの種類（0:1つ 1:2つ 2:3つ 3:特別 4:レシピ 10:群衆ガチャの gachaItem）
	public int checkGachaTable(){
		int i,k,now=GameSub.getNowMin();
		// The recipe machine always draws kind 4 and skips both the crowd gacha and the sikomi
		// count.
		if((CUB[CUB_GACHA]&4)!=0)	return 4;
		// 群衆ガチャの当たった回数は REC_GENGAC_BUF に（番号, 回数）の組で
		for(i=0 ; i<genGacVolm ; ++i){
			if(genGac[i]==0 || now<genGacTimeS[i] || now>genGacTimeE[i])	continue;
			// Looks for the pair for this slot number; if there is none, the first pair whose
			// number is 0 is taken.
			for(k=REC_GENGAC_BUF ; k<REC_GENGEM-1 ; k+=2)	if(recordData[k]==genGac[i])	break;
			if(k>=REC_GENGEM-1)	for(k=REC_GENGAC_BUF ; k<REC_GENGEM-1 && recordData[k]!=0 ; k+=2);
			// Skipped if every pair is used, the player has reached max wins, or a roll of
			// makeRandomInt(1000) is not below low. The roll is only made when a pair is free.
			if(k>=REC_GENGEM-1 || (recordData[k]!=0 && recordData[k+1]>=genGacMax[i]) || makeRandomInt(1000)>=genGacLow[i])	continue;
			gachaItem=genGacItem[i];
			recordData[k]=genGac[i];
			recordData[k+1]++;
			return 10;
		}
		// 仕込みの数がつきた回は2つか3つ
		if(--recordData[REC_SIKOMI]<=0){
			recordData[REC_SIKOMI]=0;
			// This is reached only when no crowd gacha won. At 0 the counter stays at 0 and the
			// kind is 1 or 2, a two- or three-prize play, until phase 512 refills it.
			return 1+makeRandomInt(2);
		}
		// Walks the pairs until the roll is below an upper bound and returns that pair's kind.
		for(i=makeRandomInt(gachaTable[gachaTable.Length-1]),k=0 ; i>=gachaTable[k+1] ; k+=2);
		return gachaTable[k];
	}

	// 台に中身のない種類はふつうの1つにする（2つ目からは mGachaPos より前の安くない物から）
	public int makeGachaItem(int k){
		// Kinds 3 and 4 need stock in their ranges, and kinds 1 and 2 need mGachaPos below
		// nGachaVolm; otherwise kind 0 is used.
		if((k==3 && sGachaVolm==0) || (k==4 && yGachaVolm==0) || ((k==1 || k==2) && mGachaPos>=nGachaVolm))	return 0;
		return k;
	}

	// st から vol 個のうち、累計の率が r をこえる所
	public int searchGacha(int st,int vol,int r){
		int i;
		// With RTo {0,500} and Rate {500,500}, r 600 returns index 1. If no entry matches, the
		// last index st+vol-1 is returned.
		for(i=st ; i<st+vol-1 ; ++i)	if(r<gact_RTo[i]+gact_Rate[i])	break;
		return i;
	}

	public int volmGacha(int id){
		// The quantity lies from gact_Min to gact_Max: min 2 and max 4 give 2 plus
		// makeRandomInt(3).
		return gact_Min[id]+makeRandomInt(gact_Max[id]-gact_Min[id]+1);
	}

	// 同じ当たりをまとめて、回した数を数える
	public void sweepGachaItem(){
		// Merges duplicates in place: ids {A,B,A} with counts {1,2,3} become {A,B} with {4,2}.
		int i,j,n=0;
		for(i=0 ; i<recordData[REC_GBUFFER] ; ++i){
			for(j=0 ; j<n ; ++j)	if(recordData[17+j]==recordData[17+i])	break;
			if(j<n){	recordData[20+j]+=recordData[20+i];	continue;	}
			recordData[17+n]=recordData[17+i];
			recordData[20+n++]=recordData[20+i];
		}
		// Each call also counts one play in REC_GACHACOU.
		recordData[REC_GBUFFER]=n;
		recordData[REC_GACHACOU]++;
	}

	// 当たりを持てるだけ渡す。持ちきれない分は recordData[16..] に残る
	public void moveGachaItem(){
		// Hands out each prize and moves whatever is left to the front of the same arrays.
		int i,s,v,n=0;
		for(i=0 ; i<recordData[REC_GBUFFER] ; ++i){
			v=recordData[20+i];
			// Ids below GU_BASE are given in full. Others are limited by space: 5 won with room
			// for 3 gives 3 and keeps 2.
			s=(recordData[17+i]<GU_BASE)?v:selMin(checkHaveSpace(recordData[17+i]),v);
			if(s>0)	getItem(recordData[17+i],s);
			if(s==v)	continue;
			// The index n never runs ahead of i, so the compaction can write into the same arrays
			// it reads.
			recordData[17+n]=recordData[17+i];
			recordData[20+n++]=v-s;
		}
		recordData[REC_GBUFFER]=n;
	}

	// md が2未満ならコロガチャ、ほかはレシピガチャの値段（続けてかぶると安くなる）
	public int calGaPrice(int md){
		// Any md below 2 gives the normal price, so the recipe price is asked for with 2, or with
		// 4 in the price-drop message.
		if(md<2)	return gaprice[0];
		// With gaprice[2] at 500 and REC_YGDOUBLE at 2, the rate is 80% and the price 400; from 5
		// duplicates on, the index stays at 5 (50%).
		return gaprice[2]*TBL_GAPRICE_DOWN[selMin(recordData[REC_YGDOUBLE],TBL_GAPRICE_DOWN.Length-1)]/100;
	}

	public void drawMoneyGacha(){
		drawMoneyAt(droBase,1,0f);
	}

	// md 0 はチケットの数、ほかはレシピガチャのかぶりの回数
	public void drawTicketGacha(int md){
		// Both forms draw into slot 4, and the duplicate form removes the ticket icon in slot 3.
		if(md==0){
			drawItemIcon(ITEM_TICKET,40f,40f,1440f,56f,56f,138,macame,droBase,3);
			ExGraph.drawText("×"+selMax(0,checkItemVolmZero(ITEM_TICKET)),75f,28f,1440f,0x40,28f,28f,32f,DIMO_COLOR,macame,droBase,4);
		}else{
			killDroid(droBase,3,1);
			ExGraph.drawText("かぶり "+recordData[REC_YGDOUBLE]+"回",20f,28f,1440f,0x40,26f,26f,30f,DIMO_COLOR,macame,droBase,4);
		}
	}

	public string getStringItemGacha(int id,int vol){
		return getItemName(id)+"×"+vol;
	}

	public void setGachaKey(){
		// y is true for the recipe machine and picks the labels.
		bool y=(CUB[CUB_GACHA]&4)!=0;
		skeyReset();
		OscHelper.skeySetVolm(SOFTBL_POS_GACHA,0,-1);
		// The bottom-row keys 0 to 2 and key 5 follow tray; the machine keys do not.
		for(int i=0 ; i<9 ; ++i)	OscHelper.offsetSkey(i,34,0f,(i<3||i==5)?tray:0f,0f);
		skeySet(0,SKEY_YAN_MODORU);
		skeySet(1,SKEY_YAN_MOTI);
		skeySet(2,SKEY_YAN_GSHOP);
		skeySet(3,y?SKEY_GA_NOR:SKEY_GA_NOR2);
		skeySet(4,y?SKEY_GA_SPE2:SKEY_GA_SPE);
		skeySet(5,SKEY_GA_GO);
		// Only the arrow toward the other machine is shown: left for the recipe machine, right for
		// the normal one.
		skeySet(7,y?SKEY_GA_LEFT:0);
		skeySet(8,y?0:SKEY_GA_RIGHT);
	}

	// 看板を AW_DIST[ix] の高さへ下ろす。止まって3フレームで AW_COUNT2 が3になる
	public void actionKanban(int ix){
		// Moves the board a fifth of the remaining distance each frame, so from -100 toward 360
		// the first step is 92. Within 1 pixel it snaps into place.
		if(Mathf.Abs(AW_DIST[ix]-AW_SDY[ix])<1f){
			AW_SDY[ix]=AW_DIST[ix];
			if(AW_COUNT2[ix]<3)	AW_COUNT2[ix]++;
		}
		else	AW_SDY[ix]+=(AW_DIST[ix]-AW_SDY[ix])*0.2f;
		overObjectPos(droBase[17],2,0f,AW_SDY[ix],0f);
	}

	// 台の上の宣伝の絵をすべりこませ、5秒ごとに次の絵へ
	public void actionGban(){
		// n is the banner count for the current machine, and with none the banner does nothing.
		int n=((CUB[CUB_GACHA]&4)==0)?getVersion[16]+(isKakera()?1:0):getVersion[17];
		if(n<=0)	return;
		// Below phase 512 a new banner starts 640 to the right; gbanner wraps modulo n here, so
		// the increment below can overflow the count safely.
		if(gbanPhase<512){
			gbanner%=n;
			gbanPos=640;
			gbanTime=0;
			gbanPhase=512;
			ExGraph.drawZoomImage(matbox[21],320f+gbanPos,215f,1450f,((CUB[CUB_GACHA]&4)==0)?0f:640f,960f+gbanner*150f,640f,150f,138,640f,150f,macame,droBase,10);
		}
		// The offset shrinks by a quarter per frame: 640, 480, 360, 270 and so on.
		gbanPos=gbanPos*3/4;
		overObjectPos(droBase[10],4,320f+gbanPos,0f,0f);
		// After 300 frames the next banner is chosen, and dropping gbanPhase to 256 restarts the
		// slide-in on the next call.
		if(++gbanTime>=300){
			gbanner++;
			gbanPhase=256;
		}
	}

	public void offGban(){
		// With gbanPhase at 0 the procShop banner call stops, so the banner stays gone while the
		// screen fades out.
		gbanPhase=0;
		killDroid(droBase,10,1);
	}
}
