insert into ALLTDLYXZ (XZQDM, XZQMC, SJMC, BM01, BM02)
select substr('Code',1,Index), 'Name', 'ParentXZQMC', sum(BM01), sum(BM02) from ALLTDLYXZ where XZQDM like 'Code'
